/*
 * Tests the database mediator's save, read and delete of a parent whose child list cascades. Every
 * test uses a fresh SQLite file. SavedParent opens a new temporary database initialized with the
 * parent type and saves one parent with children of rank 1 and 2; each test starts from there.
 * Dispose closes the connection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Albevo.Mobile.Core;
using Albevo.Mobile.Domain;
using Albevo.Mobile.Proxies;
using Albevo.Mobile.Utility;
using SQLite.Net.Platform.XamarinAndroid;
using SQLiteNetExtensions.Attributes;
using Xunit;

namespace SolriTra.Tests.Data
{
    public class DbParent : BaseEntity
    {
        public string Name { get; set; }
        /// <summary>
        /// Cascade lets a delete that includes children remove them along with the parent; the two
        /// delete tests compare both settings of that flag.
        /// </summary>
        [OneToMany(null, null, OnDeleteAction.Cascade)]
        public List<DbChild> Children { get; set; }
    }

    public class DbChild : BaseEntity
    {
        /// <summary>
        /// The foreign key together with ManyToOne lets a child read with its children fill Parent
        /// from ParentId.
        /// </summary>
        [ForeignKey(typeof(DbParent))]
        public Guid ParentId { get; set; }
        [ManyToOne]
        public DbParent Parent { get; set; }
        public int Rank { get; set; }
    }

    [Collection(ServerFixture.Collection)] // DatabaseProxy's connection is static: not side by side with the app tests
    public class DatabaseMediatorTests : IDisposable
    {
        /// <summary>
        /// Every log call is ignored, so the mediator's logging produces no output here.
        /// </summary>
        class NoLog : ILogUtility
        {
            public void Debug(string format, params object[] args) { }
            public void Info(string format, params object[] args) { }
            public void Error(string format, params object[] args) { }
            public void Error(Exception ex, string format, params object[] args) { }
        }

        readonly DatabaseMediator db = new DatabaseMediator(new DatabaseProxy(), new NoLog());

        /// <summary>
        /// xUnit creates a new instance of the class for each test, so every test gets its own
        /// mediator, and it is closed here afterwards.
        /// </summary>
        public void Dispose() => db.CloseConnection();

        async Task<DbParent> SavedParent()
        {
            // A file named with a new Guid in the temp folder gives each test an empty database.
            await db.InitAsync(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db"), new SQLitePlatformAndroid(), new[] { typeof(DbParent) });
            var parent = new DbParent { Name = "p", Children = new List<DbChild> { new DbChild { Rank = 1 }, new DbChild { Rank = 2 } } };
            // After this save the children carry ids that the tests read back.
            await db.SaveEntityWithChildrenAsync(parent);
            return parent;
        }

        [Fact]
        public async Task SavedChildrenReadBackBothWays()
        {
            var parent = await SavedParent();
            // Saving the same parent a second time still leaves one parent with two children, so a
            // repeated save does not duplicate rows.
            await db.SaveEntityWithChildrenAsync(parent);
            var read = Assert.Single(await db.GetAllWithChildrenAsync<DbParent>());
            Assert.Equal(new[] { 1, 2 }, read.Children.Select(c => c.Rank).OrderBy(r => r));
            // Reading from the child's side fills Parent through the foreign key.
            var child = await db.GetWithChildrenAsync<DbChild>(parent.Children[0].Id);
            Assert.Equal(parent.Id, child.ParentId);
            Assert.Equal("p", child.Parent.Name);
        }

        [Fact]
        public async Task TablesForAListOfTypesAreThereWhenItsCallEnds()
        {
            await SavedParent();
            var proxy = new DatabaseProxy();
            // A new proxy shares the connection that SavedParent opened. The insert follows at
            // once, so the table must exist by the time InitTablesAsync's await ends.
            await proxy.InitTablesAsync(new List<Type> { typeof(RoCourse) });
            await proxy.AsyncConnection.InsertAsync(new RoCourse { Id = 1, Name = "Algebra" });
            Assert.Equal("Algebra", Assert.Single(await proxy.AsyncConnection.QueryAsync<RoCourse>("select * from RoCourse")).Name);
        }

        [Fact]
        public async Task InsertWithChildrenFailsOnSavedKey()
        {
            var parent = await SavedParent();
            // Inserting an entity whose key is already stored fails, while saving it a second time
            // succeeds.
            await Assert.ThrowsAnyAsync<Exception>(() => db.InsertEntityWithChildrenAsync(parent));
        }

        [Fact]
        public async Task DeleteAllWithChildrenCascades()
        {
            await SavedParent();
            // With true, the children are deleted along with their parents.
            await db.DeleteAllEntitiesAsync<DbParent>(true);
            Assert.Empty(await db.GetAllAsync<DbParent>());
            Assert.Empty(await db.GetAllAsync<DbChild>());
        }

        [Fact]
        public async Task DeleteAllWithoutChildrenKeepsThem()
        {
            await SavedParent();
            // With false, the parents go and both child rows remain.
            await db.DeleteAllEntitiesAsync<DbParent>(false);
            Assert.Empty(await db.GetAllAsync<DbParent>());
            Assert.Equal(2, (await db.GetAllAsync<DbChild>()).Count);
        }
    }
}
