/*
 * Tests the async child-reading extensions directly on a SQLite connection. Connection builds a
 * fresh temporary database and creates four tables. It links the student to courses 10 and 20,
 * leaves course 30 unlinked, and gives courses 10 and 20 one lesson each. The tests check which
 * many-to-many children are read, that they can be excluded, and that a non-recursive read context
 * stops at the first level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SQLite.Net;
using SQLite.Net.Async;
using SQLite.Net.Attributes;
using SQLite.Net.Platform.XamarinAndroid;
using SQLiteNetExtensions;
using SQLiteNetExtensions.Attributes;
using SQLiteNetExtensions.Extensions;
using Xunit;

namespace SolriTra.Tests.Data
{
    public class RoStudent
    {
        [PrimaryKey] public int Id { get; set; }
        /// <summary>
        /// Courses come from link-table rows whose StudentId matches, not from a column on the
        /// student.
        /// </summary>
        [ManyToMany(typeof(RoStudentCourse))] public List<RoCourse> Courses { get; set; }
    }

    public class RoCourse
    {
        [PrimaryKey] public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Lessons are found through the CourseId column on RoLesson.
        /// </summary>
        [OneToMany] public List<RoLesson> Lessons { get; set; }
    }

    public class RoLesson
    {
        [PrimaryKey] public int Id { get; set; }
        [ForeignKey(typeof(RoCourse))] public int CourseId { get; set; }
    }

    public class RoStudentCourse
    {
        [PrimaryKey] public int Id { get; set; }
        [ForeignKey(typeof(RoStudent))] public int StudentId { get; set; }
        [ForeignKey(typeof(RoCourse))] public int CourseId { get; set; }
    }

    /// <summary>The fork's async reads (006) straight on a connection: a student with two courses through a link table, each course with a lesson.</summary>
    public class ReadOperationsTests
    {
        static async Task<SQLiteAsyncConnection> Connection()
        {
            // One locked connection wraps a new temp file. The async connection's factory returns
            // that same object every time, so all calls share one database.
            var connection = new SQLiteConnectionWithLock(new SQLitePlatformAndroid(), new SQLiteConnectionString(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db"), false));
            var conn = new SQLiteAsyncConnection(() => connection);
            await conn.CreateTablesAsync(typeof(RoStudent), typeof(RoCourse), typeof(RoLesson), typeof(RoStudentCourse));
            // The array mixes types, and each object is inserted into its own type's table.
            await conn.InsertAllAsync(new object[] { new RoStudent { Id = 1 }, new RoCourse { Id = 10, Name = "Algebra" }, new RoCourse { Id = 20, Name = "Botany" }, new RoCourse { Id = 30, Name = "Chemistry" },
                new RoLesson { Id = 100, CourseId = 10 }, new RoLesson { Id = 200, CourseId = 20 },
                new RoStudentCourse { Id = 1, StudentId = 1, CourseId = 10 }, new RoStudentCourse { Id = 2, StudentId = 1, CourseId = 20 } });
            return conn;
        }

        [Fact]
        public async Task ManyToManyChildrenAreTheOnesTheLinkTableNamesAndCanBeLeftOut()
        {
            var conn = await Connection();
            // Only Id is set; GetChildrenAsync fills Courses from the database and leaves course
            // 30 out because no link row names it.
            var student = new RoStudent { Id = 1 };
            await conn.GetChildrenAsync(student);
            Assert.Equal(new[] { "Algebra", "Botany" }, student.Courses.Select(c => c.Name).OrderBy(n => n));
            var without = new RoStudent { Id = 1 };
            // excludeManyToMany skips that relation entirely, so Courses stays null rather than
            // becoming an empty list.
            await conn.GetChildrenAsync(without, null, excludeManyToMany: true);
            Assert.Null(without.Courses);
        }

        [Fact]
        public async Task GetWithChildrenReadsWithTheCallersContext()
        {
            var conn = await Connection();
            // The default context, with Recursive turned off, is passed into the read.
            var student = await conn.GetWithChildrenAsync<RoStudent>(1, DataReadContext.Default.With(c => c.Recursive = false));
            Assert.Equal(2, student.Courses.Count);
            Assert.All(student.Courses, c => Assert.Null(c.Lessons)); // not recursive: the courses' own children are not read
        }
    }
}
