/*
 * Stores user comments tied to a record, a channel mask and start and end times. It saves them as
 * binary blocks and can also write them as text. Each CommentsSettings keeps its values in
 * DataSType fields built with the shared MyDataSType list, which the base class walks when reading
 * or writing. CommentsSettingsList writes a 16-bit count followed by one versioned block per
 * comment. On read it builds each comment with the parameterless constructor and then lets that
 * comment fill itself.
 */
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System;
using SolmeZa;
using static InterfaceFactoryNS.QuickSetSettings.GUID_ID;
using InterfaceFactoryNS.HardWare;

namespace InterfaceFactoryNS.CommonTypes
{
    public class CommentsSettings : FileManagementBase, CommentsSettingsI
    {
        private const int CommentVersionConst = 1;

        /// <summary>
        /// Its own id, not that of HardWareUnits, so a units block and a comment block fail each
        /// other's id check.
        /// </summary>
        public override MyGuid GUIDForClass()
        {
            return (Guid_Block_CommentsSettings);
        }

        /// <summary>
        /// Persisted values live in these DataSType fields, and the properties below only wrap and
        /// unwrap them. Selection is not one of them, so it is not written by SaveDataTypes.
        /// </summary>
        readonly DataSType<string> commentsDV;
        readonly DataSType<int> recordIndex16DV;
        readonly DataSType<double> commentIDDV;

        readonly DataSType<int> commentVersionDV;

        readonly DataSType<double> startPointDV;
        readonly DataSType<double> endPointDV;
        readonly DataSType<int> channelsDV;
        readonly DataSType<CommentLocationE> commentLocationDV;
        readonly DataSType<string> commentsNotesDV;




        /// <summary>
        /// Returns true without touching the file, because the base class handles the registered
        /// fields before this runs and there is nothing else to store.
        /// </summary>
        protected override bool ImportOrExportDataV2(IFileAccessEQ file)
        {
            return true;
        }


        /// <summary>
        /// These are defaults that a file read then replaces. Record, start, end and channels start
        /// at -1. CommentID takes the current local time as an OLE Automation date, which is days
        /// since 30 December 1899 held as a double.
        /// </summary>
        public CommentsSettings()
        {
            commentsDV = new DataSType<string>("New Comment", MyDataSType, 1, -1);
            recordIndex16DV = new DataSType<int>(-1, MyDataSType, 2, -1);
            startPointDV = new DataSType<double>(-1, MyDataSType, 3, -1);
            endPointDV = new DataSType<double>(-1, MyDataSType, 4, -1);
            channelsDV = new DataSType<int>(-1, MyDataSType, 5, -1);
            commentLocationDV = new DataSType<CommentLocationE>(CommentLocationE.AtSelection, MyDataSType, 6, -1);
            commentsNotesDV = new DataSType<string>("", MyDataSType, 7, -1);
            commentVersionDV = new DataSType<int>(CommentVersionConst, MyDataSType, 8, -1) ;
            commentIDDV = new DataSType<double>(System.DateTime.Now.ToOADate(), MyDataSType, 9, -1);
        }

        /// <summary>
        /// Copies the record, channels, start and end out of the selection. Selection gets a new
        /// SelectionV2C built from the argument. A comment loaded from a file goes through the
        /// other constructor, so its Selection stays null.
        /// </summary>
        public CommentsSettings(SelectionV2C selection)
            : this()
        {

            Comment = "New Comment";
            CommentNotes = "";
            Channels = selection.ChannelSelected;
            StartPoint = selection.SelectionStart;
            EndPoint = selection.SelectionEnd;
            Selection = new SelectionV2C(selection);
            RecordIndex = selection.Record;
        }

        public void AtEnd()
        {
            CommentLocation = CommentLocationE.InsertAtEnd;
        }

        /// <summary>
        /// Writes label and value pairs with no line break; the list adds the NewLine. The record
        /// is written one-based, so RecordIndex 0 appears as "Scan 1". It is formatted with the
        /// invariant culture so the output does not depend on machine settings.
        /// </summary>
        public void Export_Text(ITxtAccessEQ file)
        {
            file.TxtCommentWithSpace("Scan");
            file.TxtCommentWithSpace((this.RecordIndex.Value + 1).ToString(CultureInfo.InvariantCulture));
            file.TxtCommentWithSpace("Channels");
            file.TxtCommentWithSpace(this.Channels.ExportTextChannelList());

            file.TxtCommentWithSpace("Start");
            file.DataPointWithSpace(this.StartPoint.Seconds);
            file.TxtCommentWithSpace("End");
            file.DataPointWithSpace(this.EndPoint.Seconds);

            file.TxtCommentWithSpace("Comment");
            file.TxtCommentWithSpace(this.Comment);
        }

        public string Comment
        {
            get { return commentsDV.Value; }
            set { commentsDV.Value = value; }
        }

        public RecordIndex RecordIndex
        {
            get { return new RecordIndex(recordIndex16DV.Value); }
            set { recordIndex16DV.Value = value.Value; }
        }

        public TimeIndex StartPoint
        {
            get { return new TimeIndex(startPointDV.Value); }
            set { startPointDV.Value = value.Seconds; }
        }

        public TimeIndex EndPoint
        {
            get { return new TimeIndex(endPointDV.Value); }
            set { endPointDV.Value = value.Seconds; }
        }
        public SelectionV2C Selection { get; private set; }

        /// <summary>
        /// GetBit(channel) on this mask decides whether the comment applies to a channel. The
        /// getter builds a new BitsClass from the stored int, so a change to the returned object
        /// lasts only if it is assigned back.
        /// </summary>
        public BitsClass Channels { get { return new BitsClass(this.channelsDV.Value); } set { channelsDV.Value = value.Value; } }

        public CommentLocationE CommentLocation
        {
            get { return commentLocationDV.Value; }
            set { commentLocationDV.Value = value; }
        }

        public string CommentNotes
        {
            get
            {
                return commentsNotesDV.Value;
            }
            set
            {
                commentsNotesDV.Value = value;
            }
        }

        /// <summary>
        /// Outside code can read the id but not set it; it starts as the creation time.
        /// </summary>
        public double CommentID
        {
            get { return commentIDDV.Value; }

            private set { commentIDDV.Value = value; }
        }

        public int CommentVersion
        {
            get { return commentVersionDV.Value; }

            private set { commentVersionDV.Value = value; }
        }
    }



    //do not put anything in here.  it breaks importing and exporting.
    public class CommentsSettingsList : FileManagementBase, CommentsSettingsListI
    {
        public override MyGuid GUIDForClass()
        {
            return (Guid_Block_CommentsSettingsList);
        }

        public List<CommentsSettings> CommentSettings { get; set; }

        public CommentsSettingsList()
        {
            this.CommentSettings = new List<CommentsSettings>();
        }

        public void AddComment(CommentsSettings cs)
        {
            CommentSettings.Add(cs);
        }

        /// <summary>
        /// On write, the count is the list size cast to short. On read, Data16 replaces it with the
        /// stored count, and the loop runs that many times.
        /// </summary>
        protected override bool ImportOrExportDataV2(IFileAccessEQ file)
        {
            short numComments = (short)(this.CommentSettings.Count());
            file.Data16(ref numComments);
            bool worked = true;

            if (file.AreWeWriting)
            {
                foreach (CommentsSettings cc in this.CommentSettings)
                {
                    // Once worked is false, && skips the call, so the remaining comments are not
                    // written.
                    worked = worked && cc.ImportOrExportDataWithVersion(file);

                }
            }
            else
            {
                for (int ii = 0; ii < numComments; ++ii)
                {
                    CommentsSettings newComment = new CommentsSettings();
                    worked = worked && newComment.ImportOrExportDataWithVersion(file);
                    // Stops at the first comment that fails. Comments appended before it stay in
                    // the list, which is not cleared first.
                    if (false == worked)
                        break;
                    CommentSettings.Add(newComment);
                }
            }

            return worked;
        }

        /// <summary>
        /// Only writing produces output; when reading, nothing is consumed and the method returns
        /// true.
        /// </summary>
        protected override bool ImportOrExportTextV2(ITxtAccessEQ file)
        {
            bool worked = true;
            // A negative ExportTextSettings means all records. Otherwise only comments whose
            // record matches are written, so a value of 2 exports only the comments on record 2.
            RecordIndex justRecord = file.ExportTextSettings;

            if (file.AreWeWriting)
            {
                file.NewLine();
                file.TxtComment("Comments");
                file.NewLine();
                foreach (CommentsSettings comment in this.CommentSettings)
                {
                    if (justRecord.Value >= 0)
                    {
                        if (justRecord.Value != comment.RecordIndex.Value)
                            continue;
                    }
                    comment.Export_Text(file);
                    file.NewLine();
                    // CommentsSettings overrides no text hook, so this call adds nothing and
                    // returns true.
                    worked = worked && comment.ImportOrExportTextWithVersion(file);
                }
            }

            return worked;
        }

        /// <summary>
        /// Counts comments whose record equals rChan's record and whose mask has rChan's channel
        /// bit set. For example, record 0 with channel 3 counts the record-0 comments that have bit
        /// 3 set.
        /// </summary>
        public int NumberOfCommentsForChannelRecord(RecordVChannelIndex rChan)
        {
            int count = 0;
            foreach (var com in this.CommentSettings)
            {
                RecordIndex record = com.RecordIndex;
                if (record.Value == rChan.Record.Value)
                {
                    if (com.Channels.GetBit(rChan.Channel.Value))
                    {
                        ++count;
                    }
                }
            }
            return count;
        }


        /// <summary>
        /// An out-of-range index raises a debug assert and returns null, so callers must handle
        /// null.
        /// </summary>
        public CommentsSettings GetCommentIndex(int index)
        {
            if (index < 0 || index >= CommentSettings.Count)
            {
                DebugAssertError.Assert0("Assert0()");
                return null;
            }
            return CommentSettings[index];
        }

        /// <summary>
        /// An out-of-range index asserts and leaves the list unchanged. A valid removal shifts
        /// later comments down by one.
        /// </summary>
        public void RemoveComment(int removeIndex)
        {
            if (removeIndex < 0 || removeIndex >= CommentSettings.Count)
            {
                DebugAssertError.Assert0("Assert0()");
                return;
            }
            CommentSettings.RemoveAt(removeIndex);
        }

        /// <summary>
        /// The filter is lazy and runs as the caller enumerates. Changing CommentSettings during
        /// that enumeration makes the List enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerable<CommentsSettingsI> GetComments(RecordVChannelIndex rChan)
        {
            foreach (var comment in this.CommentSettings)
            {
                RecordIndex record = comment.RecordIndex;
                if (record.Value == rChan.Record.Value)
                {
                    if (comment.Channels.GetBit(rChan.Channel.Value))
                    {
                        yield return comment;
                    }
                }
            }
        }

        public IEnumerable<CommentsSettingsI> GetAllComments()
        {
            foreach (var comment in this.CommentSettings)
            {
                yield return comment;
            }
        }
    }
}
