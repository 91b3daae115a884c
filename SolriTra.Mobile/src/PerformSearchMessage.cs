/*
 * Empty message type: it carries no data, so its arrival alone is the signal.
 */
namespace SolriTra.Mobile
{
    public class PerformSearchMessage
    {

    }
}
