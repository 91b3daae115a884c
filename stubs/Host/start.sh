#!/usr/bin/env bash
# Builds, then starts the server stand-in in the background and the app on the Android host against it, with a seeded registrant's sign-in (alex); Ctrl-C ends both.
set -e
cd "$(dirname "$0")/../.."
for p in stubs/Server/SolriTra.Server.csproj stubs/Host/SolriTra.Host.csproj; do dotnet build $p -nologo -v q -clp:ErrorsOnly; done
export SOLRITRA_SERVER=${SOLRITRA_SERVER:-http://127.0.0.1:5080} SOLRITRA_USER=${SOLRITRA_USER:-alex} SOLRITRA_PASSWORD=${SOLRITRA_PASSWORD:-solar-alex}
dotnet stubs/Server/bin/Debug/net10.0/SolriTra.Server.dll --urls "$SOLRITRA_SERVER" & server=$!
trap 'kill $server' EXIT
until curl -sf -o /dev/null "$SOLRITRA_SERVER/auth/client.html"; do kill -0 $server; sleep 0.2; done
dotnet stubs/Host/bin/Debug/net10.0/SolriTra.Host.dll "$@"
