/*
 * Checks settings serialization and message routing. Settings objects made by Factory are written
 * to a MemoryStream through FileAccessEQ in write mode, rewound, and read back into a fresh
 * object. A block written by one settings class must be refused by another class. Skipping a block
 * on a write stream is checked to move past one size slot. NotificationCenterV2 must deliver a
 * message only to the handler registered under its target class id, while ClassIdAll reaches every
 * registered handler.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using InterfaceFactoryNS;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;
using Xunit;

namespace Tests
{
    public class InterfaceFactoryTests
    {
        /// <summary>
        /// Writes the settings as a versioned block and asserts the write succeeded. It then
        /// rewinds to 0 so the caller reads the block from its start.
        /// </summary>
        static MemoryStream Save(FileManagementBase settings)
        {
            var stream = new MemoryStream();
            Assert.True(settings.ImportOrExportDataWithVersion(new FileAccessEQ(stream, FileBaseC.Mode.WriteModeE)));
            stream.Position = 0;
            return stream;
        }

        [Fact]
        public void SettingsMadeByTheFactoryAreReadBackAsWritten()
        {
            var written = (QuickSet_MenuSettings)Factory.Create(GUID_ID.Guid_MenuSettings);
            written.SetParameters(QuickSetMenuSettingsKey.Copy_Header, false);
            MemoryStream stream = Save(written);

            var read = (QuickSet_MenuSettings)Factory.Create(GUID_ID.Guid_MenuSettings);
            // A fresh object has Copy_Header true, so the false read later can only have come from
            // the stream.
            Assert.True((bool)read.GetParameters(QuickSetMenuSettingsKey.Copy_Header));
            Assert.True(read.ImportOrExportDataWithVersion(new FileAccessEQ(stream, FileBaseC.Mode.ReadModeE)));
            Assert.False((bool)read.GetParameters(QuickSetMenuSettingsKey.Copy_Header));
            // Copy_CopyTimes was never changed, so it comes back as its default, true.
            Assert.True((bool)read.GetParameters(QuickSetMenuSettingsKey.Copy_CopyTimes));
            // Position equal to Length shows the read consumed the whole block, with no bytes left
            // over.
            Assert.Equal(stream.Length, stream.Position);
        }

        [Fact]
        public void ABlockOfAnotherClassIsRefused()
        {
            MemoryStream stream = Save((QuickSet_MenuSettings)Factory.Create(GUID_ID.Guid_MenuSettings));
            var trigger = (Trigger_Settings)Factory.Create(GUID_ID.Guid_TriggerSettings);
            var file = new FileAccessEQ(stream, FileBaseC.Mode.ReadModeE);
            Assert.False(trigger.ImportOrExportDataWithVersion(file));
            // Besides the false result, the refusal is also recorded as an error on the file
            // access object.
            Assert.True(file.Errors());

            file = new FileAccessEQ(Save(new HardWareUnits()), FileBaseC.Mode.ReadModeE);
            Assert.False(new CommentsSettings().ImportOrExportDataWithVersion(file));
        }

        [Fact]
        public void SkippingABlockOnAWriteStream_LeavesItPastTheSizeSlot()
        {
            var stream = new MemoryStream();
            new CommentsSettings().SkipSettings(new FileAccessEQ(stream, FileBaseC.Mode.WriteModeE));
            // On a write stream only the size slot, a long, is written, so the position ends at 8.
            Assert.Equal(sizeof(long), stream.Position);
        }

        [Fact]
        public void AMessageReachesOnlyTheReceiverRegisteredForItsClassId()
        {
            NotificationCenterV2 center = NotificationCenterV2.CreateNotificationCenter(new Form());
            var received = new ManualResetEvent(false);
            bool other = false;
            // The handler ignores other message ids and signals only for SaveFileNow.
            EventHandler<EventMessageV2> receiver = (s, e) => { if (e.MessageId == MessageId.SaveFileNow) received.Set(); };
            EventHandler<EventMessageV2> bystander = (s, e) => other = true;
            center.Register(receiver, ClassId.C4DAverage);
            center.Register(bystander, ClassId.UserWindow);
            try
            {
                center.RegisterEvent(new EventMessageV2(ClassId.SignalController, ClassId.C4DAverage,
                    RalvivoThreadsV2.MainRalvivoThreadE, MessageId.SaveFileNow));
                // Delivery is waited for with a timeout instead of being expected on return from
                // RegisterEvent.
                Assert.True(received.WaitOne(5000));
                Assert.False(other);

                // Resetting keeps the second wait from passing on the first message's signal.
                received.Reset();
                center.RegisterEvent(new EventMessageV2(ClassId.SignalController, ClassId.ClassIdAll,
                    RalvivoThreadsV2.MainRalvivoThreadE, MessageId.SaveFileNow));
                Assert.True(received.WaitOne(5000));
                // The bystander only sets a plain bool, so it is polled until true or 5 s pass.
                Assert.True(SpinWait.SpinUntil(() => other, 5000));
            }
            finally
            {
                // Deregistering in finally removes both handlers even when an assert has failed.
                center.DeRegister(receiver, ClassId.C4DAverage);
                center.DeRegister(bystander, ClassId.UserWindow);
            }
        }
    }
}
