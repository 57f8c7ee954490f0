/*
 * Tests the annotation view model against a throwaway SQLite corpus. Each test builds a fresh
 * database from deppara.sql plus optional extra SQL, opens the model on it, loads a character
 * range, and checks the segments, groups, links and attribute view it exposes. xUnit makes a new
 * instance per test, so each test gets its own file, and Dispose removes it afterwards.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using ChaKi.Core.Model;
using ChaKi.Gui.AnnotationView;
using Xunit;

namespace AnnotationView.Tests
{
    public class AnnotationViewModelTests : IDisposable
    {
        /// <summary>
        /// A new GUID name per instance keeps tests from sharing one another's database.
        /// </summary>
        string m_DbPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");

        /// <summary>
        /// Makes a corpus file from src/deppara.sql, then runs extra against it.
        /// </summary>
        AnnotationViewModel Open(string extra = "")
        {
            using (var conn = new SQLiteConnection("Data Source=" + m_DbPath))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    // The script and extra run as one batch, so extra rows land after the base
                    // data. The connection is closed before the model opens the file.
                    cmd.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "deppara.sql")) + extra;
                    cmd.ExecuteNonQuery();
                }
            }
            return new AnnotationViewModel(m_DbPath);
        }

        public void Dispose()
        {
            // Pooled connections can keep the file open, which would make the delete fail.
            SQLiteConnection.ClearAllPools();
            File.Delete(m_DbPath);
        }

        [Fact]
        public void LoadReadsPassageWithSegmentsGroupsAndLinks()
        {
            var vm = Open();
            vm.Load(new Range(0, 56));

            Assert.Equal(56, vm.Text.Length);
            Assert.StartsWith("太郎は花子に本を貸した。", vm.Text);

            // Words 41 and 42 start after char 56; word 40 and sentence 55 cross it and are kept.
            var all = vm.Segments.SelectMany(g => g).ToList();
            // There are 56 segments in all: ids 1 to 40 and 43 to 58, matching the per-tag counts
            // below, 40 + 9 + 4 + 3.
            Assert.Equal(Enumerable.Range(1, 40).Concat(Enumerable.Range(43, 16)), all.Select(s => s.Id).OrderBy(i => i));
            Assert.Equal(new[] { "word", "bunsetsu", "sentence", "ne:person" }, vm.Segments.Select(g => g.Key));
            Assert.Equal(new[] { 40, 9, 4, 3 }, vm.Segments.Select(g => g.Count()));

            var sugoshi = all.Single(s => s.Id == 40);
            Assert.Equal(54, sugoshi.StartChar);
            Assert.Equal(57, sugoshi.EndChar);
            Assert.Equal("動詞", sugoshi.Attributes["PartOfSpeech"]);
            Assert.Empty(all.Single(s => s.Id == 43).Attributes);

            var coref = Assert.Single(vm.Groups.Values);
            Assert.Equal("coref", coref.TagName);
            Assert.Equal(new[] { 57, 58 }, coref.Members.Select(s => s.Id));
            Assert.Equal(2, vm.SegmentToGroupMapping.Count);
            // There are two entries, one per coref member, each pointing at the same Group object.
            Assert.Same(coref, vm.SegmentToGroupMapping[all.Single(s => s.Id == 58)]);

            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, vm.Links.Select(l => l.Id));
            var dep = vm.Links[0];
            Assert.Equal("dep", dep.TagName);
            Assert.Same(all.Single(s => s.Id == 43), dep.From);
            Assert.Same(all.Single(s => s.Id == 46), dep.To);
            Assert.Equal("D", dep.Attributes["type"]);
            var next = vm.Links[4];
            // Link 5 ends at sentence 55, which ends at char 59, past the loaded range, yet its To
            // is still resolved.
            Assert.Equal(55, next.ToId);
            Assert.Equal(59, next.To.EndChar);
            Assert.Empty(next.Attributes);
        }

        [Fact]
        public void LoadKeepsOnlyLinksWithBothEndsLoaded()
        {
            var vm = Open();
            vm.Load(new Range(0, 12));

            // Segments that only touch the end are loaded too, as word 10 at 12 to 14 does.
            Assert.Contains(vm.Segments.SelectMany(g => g), s => s.Id == 10);
            // Links 4 and 5 are dropped because an end of each lies outside the loaded segments.
            Assert.Equal(new[] { 1, 2, 3 }, vm.Links.Select(l => l.Id));
        }

        [Fact]
        public void SetCurrentAttributesShowsRangeOfSegmentsOnly()
        {
            var vm = Open();
            vm.Load(new Range(0, 56));
            var changed = new System.Collections.Generic.List<string>();
            vm.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            vm.SetCurrentAttributes(vm.Segments.First().Single(s => s.Id == 15));
            Assert.Equal("word", vm.CurrentTag);
            // This is shown as start, end, then length: 22 - 19 = 3.
            Assert.Equal("[19, 22] (3)", vm.CurrentRange);
            var kv = Assert.Single(vm.CurrentAttributes);
            Assert.Equal("PartOfSpeech", kv.Key);
            Assert.Equal("名詞", kv.Value);
            // The handler records names in the order they are raised, and only these two are
            // expected.
            Assert.Equal(new[] { "CurrentTag", "CurrentRange" }, changed);

            vm.SetCurrentAttributes(vm.Links[0]);
            Assert.Equal("dep", vm.CurrentTag);
            // A link has no range of its own, so the range text is empty.
            Assert.Equal("", vm.CurrentRange);
            kv = Assert.Single(vm.CurrentAttributes);
            Assert.Equal("type", kv.Key);
            Assert.Equal("D", kv.Value);
        }

        [Fact]
        public void LoadPastEndOfTextThrows()
        {
            var vm = Open();
            // An end of 60 lies past the stored text, so Load must throw.
            Assert.Throws<ArgumentOutOfRangeException>(() => vm.Load(new Range(0, 60)));
        }

        [Fact]
        public void LoadSkipsRepeatedAttributeKeyAndKeepsTheRest()
        {
            // Segment 1 already has PartOfSpeech from the script. These rows repeat that key with
            // another value and add a new key.
            var vm = Open("INSERT INTO seg_attrs VALUES (1,'PartOfSpeech','動詞'),(1,'Reading','タロウ');");
            vm.Load(new Range(0, 56));

            var taro = vm.Segments.SelectMany(g => g).Single(s => s.Id == 1);
            Assert.Equal(2, taro.Attributes.Count);
            // The value loaded first is kept, and the repeat is skipped without losing Reading.
            Assert.Equal("名詞", taro.Attributes["PartOfSpeech"]);
            Assert.Equal("タロウ", taro.Attributes["Reading"]);
        }
    }
}
