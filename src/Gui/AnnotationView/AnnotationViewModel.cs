/*
 * Loads a character range of document 0 from a SQLite corpus file for AnnotationView: the text,
 * the segments touching the range with their attributes and groups, and the links whose two ends
 * are both among those segments. It also holds the tag, range and attributes of the annotation
 * under the mouse as bindable properties that the view sets. Every query runs in turn on one
 * command object, and each reader is disposed before the command text changes. Load must run
 * before the view's Initialize reads Text and Segments.
 */
using ChaKi.Core.Model;
using ChaKi.Model;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.Linq;
using System.Windows;

namespace ChaKi.Gui.AnnotationView
{
    class AnnotationViewModel : BindableBase
    {
        private string m_CorpusName;
        public string CorpusName
        {
            get { return m_CorpusName; }
            set { m_CorpusName = value; }
        }

        /// <summary>
        /// Opens the default corpus file and loads Range(0, 56). An exception is shown in a message
        /// box, and Text may then stay null.
        /// </summary>
        public AnnotationViewModel()
            : this("deppara.db")
        {
            try
            {
                Load(new Range(0, 56));
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// Sets only the corpus name and an empty attribute list; Load must be called before the
        /// data properties are used.
        /// </summary>
        public AnnotationViewModel(string corpusName)
        {
            this.CorpusName = corpusName;
            this.CurrentAttributes = new ObservableCollection<KeyValue>();
        }

        /// <summary>
        /// Start is inclusive and End exclusive for Text, so Range(0, 56) takes the first 56
        /// characters. Substring throws if the document is shorter than End. Links and the two
        /// dictionaries are replaced on every call.
        /// </summary>
        public void Load(Range range)
        {
            this.StartChar = range.Start;
            this.EndChar = range.End;

            List<Segment> segments = new List<Segment>();

            Links = new List<Link>();
            Groups = new Dictionary<int, Group>();
            SegmentToGroupMapping = new Dictionary<Segment, Group>();

            using (var conn = new SQLiteConnection(string.Format("Data Source={0}", this.CorpusName)))
            {
                conn.Open();
                using (SQLiteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "SELECT text FROM documents WHERE id=0";
                    string doc = cmd.ExecuteScalar() as string;
                    this.Text = doc.Substring(this.StartChar, this.EndChar - this.StartChar);

                    // lookup segments
                    cmd.CommandText = string.Format("SELECT id,tag,start_char,end_char FROM segments WHERE start_char <= {0} AND end_char >= {1}", this.EndChar, this.StartChar);
                    // The query also keeps segments that reach outside the range or only touch it
                    // (start_char <= End, end_char >= Start). The view then skips those that fall
                    // outside.
                    using (SQLiteDataReader r = cmd.ExecuteReader())
                    {
                        while (r.Read())
                        {
                            Segment cur = new Segment();
                            // SQLite returns integers as long, so the boxed value is unboxed to
                            // long before it is narrowed to int.
                            cur.Id = (int)(long)r["id"];
                            cur.TagName = (string)r["tag"];
                            cur.StartChar = (int)(long)r["start_char"];
                            cur.EndChar = (int)(long)r["end_char"];
                            segments.Add(cur);
                        }
                    }
                    // Attributes load only after the segment reader is disposed, because the same
                    // command is reused.
                    foreach (Segment seg in segments)
                    {
                        LoadAttributes(seg, cmd, "seg_attrs", "segment_id");
                    }

                    // A segment in several groups joins every group's Members but maps only to the
                    // first group returned, and that group sets its colour in the view.
                    foreach (Segment seg in segments)
                    {
                        cmd.CommandText = string.Format("SELECT g.id,g.tag FROM groups g INNER JOIN group_segment gs ON g.id=gs.group_id WHERE gs.segment_id={0}", seg.Id);
                        using (SQLiteDataReader r = cmd.ExecuteReader())
                        {
                            while (r.Read())
                            {
                                int gid = (int)(long)r["id"];
                                Group group;
                                if (!Groups.TryGetValue(gid, out group))
                                {
                                    group = new Group { Id = gid, TagName = (string)r["tag"] };
                                    Groups.Add(gid, group);
                                }

                                group.Members.Add(seg);

                                if (!SegmentToGroupMapping.ContainsKey(seg))
                                {
                                    SegmentToGroupMapping.Add(seg, group);
                                }
                            }
                        }
                    }

                    // Segments are grouped by tag with the largest group first. The query is
                    // deferred, so it is evaluated again each time the view enumerates it.
                    this.Segments = segments.GroupBy(s => s.TagName).OrderBy(g => -g.Count());

                    // The IN lists are the loaded segment ids joined by commas, for example
                    // "3,7,9", so a link is kept only when both of its ends are among the loaded
                    // segments.
                    cmd.CommandText =
                        string.Format("SELECT id,tag,from_segment_id,to_segment_id FROM links WHERE from_segment_id IN ({0}) AND to_segment_id IN ({0})",
                        string.Join(",", segments.Select(s => s.Id.ToString())));

                    using (SQLiteDataReader r = cmd.ExecuteReader())
                    {
                        while (r.Read())
                        {
                            Link l = new Link();
                            l.Id = (int)(long)r["id"];
                            l.TagName = (string)r["tag"];
                            l.FromId = (int)(long)r["from_segment_id"];
                            l.ToId = (int)(long)r["to_segment_id"];
                            // From and To point to the loaded Segment objects, while FromId and
                            // ToId are what the view uses to find boxes.
                            l.From = segments.FirstOrDefault(s => s.Id == l.FromId);
                            l.To = segments.FirstOrDefault(s => s.Id == l.ToId);
                            Links.Add(l);
                        }
                    }
                    foreach (Link l in Links)
                    {
                        LoadAttributes(l, cmd, "link_attrs", "link_id");
                    }
                }

                conn.Close();
            }
        }

        /// <summary>
        /// Serves both segments and links; the table and foreign-key column names come from the
        /// caller. An Add that throws, for example on a repeated key, is written to the console,
        /// and the remaining rows still load.
        /// </summary>
        void LoadAttributes(Annotation ann, System.Data.Common.DbCommand cmd, string tablename, string fkname)
        {
            cmd.CommandText = string.Format("SELECT key,value FROM {0} WHERE {1}={2}", tablename, fkname, ann.Id);
            using (var r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    try
                    {
                        ann.Attributes.Add((string)r[0], (string)r[1]);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }
                }
            }
        }

        public string Text { get; set; }

        public int StartChar { get; set; }
        public int EndChar { get; set; }
        public IEnumerable<IGrouping<string, Segment>> Segments { get; set; }
        public List<Link> Links { get; private set; }
        public Dictionary<int, Group> Groups { get; private set; }
        public Dictionary<Segment, Group> SegmentToGroupMapping { get; private set; }

        ObservableCollection<KeyValue> m_CurrentAttributes;
        string m_CurrentTag;
        string m_CurrentRange;

        public ObservableCollection<KeyValue> CurrentAttributes
        {
            get { return m_CurrentAttributes; }
            private set { SetProperty(ref m_CurrentAttributes, value); }
        }

        public string CurrentTag
        {
            get { return m_CurrentTag; }
            set { SetProperty(ref m_CurrentTag, value); }
        }
        
        public string CurrentRange
        {
            get { return m_CurrentRange; }
            set { SetProperty(ref m_CurrentRange, value); }
        }

        /// <summary>
        /// Builds the range text as "[start, end] (length)", so 10 and 14 give "[10, 14] (4)";
        /// links get an empty range. The attribute collection is cleared and refilled in place, so
        /// bindings stay attached to the same instance.
        /// </summary>
        public void SetCurrentAttributes(Annotation ann)
        {
            CurrentTag = ann.TagName;
            if (ann is Segment)
            {
                Segment seg = (Segment)ann;
                CurrentRange = String.Format("[{0}, {1}] ({2})", seg.StartChar, seg.EndChar, seg.EndChar -seg.StartChar);
            }
            else
            {
                CurrentRange = "";
            }
            this.CurrentAttributes.Clear();
            foreach (KeyValuePair<string, string> kv in ann.Attributes)
            {
                this.CurrentAttributes.Add(new KeyValue(kv.Key, kv.Value));
            }
        }
    }
}
