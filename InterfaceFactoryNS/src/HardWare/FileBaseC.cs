using System.IO;
using System.Windows.Forms;
using SolmeZa;

namespace InterfaceFactoryNS.HardWare
{
    /// <summary>
    /// This clas reads and writes base type data, however there are Txt file
    /// variant also.
    /// </summary>
    public class FileBaseC
    {
        // ReSharper disable InconsistentNaming
        /// <summary>
        /// Mode selction
        /// </summary>
        public enum Mode
        {
            /// <summary>
            /// binary write
            /// </summary>
            WriteModeE,     

            /// <summary>
            /// binary read
            /// </summary>
            ReadModeE,

            /// <summary>
            /// text write
            /// </summary>
            WriteTextModeE,

            /// <summary>
            /// text read
            /// </summary>
            ReadTextModeE,
        };
        // ReSharper restore InconsistentNaming

        /// <summary>
        /// Writer/reader message if any
        /// </summary>
        public string ErrorMessage { get; protected set; }

        /// <summary>
        /// Binary writer
        /// </summary>
        protected BinaryWriter mWriter;

        /// <summary>
        /// Binary reader
        /// </summary>
        protected BinaryReader mReader;

        /// <summary>
        /// Txt writer
        /// </summary>
        protected StreamWriter mWriterTxt;

        /// <summary>
        /// Txt reader
        /// </summary>
        protected StreamReader mReaderTxt;
        protected Mode mMode;
        protected bool mErrors;
        protected bool mReadOnly;

        public bool AreWeReading { get { return mMode == Mode.ReadModeE || mMode == Mode.ReadTextModeE; } }
        public bool AreWeWriting { get { return mMode == Mode.WriteModeE || mMode == Mode.WriteTextModeE; } }

        /// <summary>
        /// Flush any internal writer buffers to file even the file is
        /// not closed
        /// </summary>
        public void Closing()
        {
            // Only the writer that matches the current mode is flushed. In read modes nothing
            // happens, and the streams are not closed here.
            if (AreWeWriting)
            {
                if (mMode == Mode.WriteModeE && mWriter != null)
                {
                    mWriter.Flush();
                }
                else
                    if (mMode == Mode.WriteTextModeE && mWriterTxt != null)
                    {
                        mWriterTxt.Flush();
                    }
            }   
        }
    }

    /// <summary>
    /// This class abstracts the Read/Write of the measurment file
    /// no Shutdown. If a component is open, a file exists, if a component
    /// is closed there is no evidence that the file exists
    /// </summary>
    public class TxtAccessEQ : FileBaseC
    {
        /// <summary>
        /// Separator written by Div. It defaults to a comma and can be replaced through SetDiv.
        /// </summary>
        private string DEV = ",";
        /// <summary>
        /// Four decimals without group separators in the current culture, so 1234.5 becomes
        /// "1234.5000".
        /// </summary>
        private const string FORMAT = "F4";

        private StreamWriter TxtWriter
        {
            get
            {
                // This accessor is valid only in text write mode. Other modes trip the debug
                // assertion.
                DebugAssertError.Assert(mMode == Mode.WriteTextModeE);
                return mWriterTxt;
            }
        }

        private StreamReader TxtReader
        {
            get
            {
                DebugAssertError.Assert(mMode == Mode.ReadTextModeE);
                return mReaderTxt;
            }
        }

        public void TxtCommentWithSpace(string comment)
        {
            // Comments are dropped silently when not writing. The data methods below have no such
            // guard and depend on the TxtWriter assertion.
            if (AreWeWriting)
            {
                TxtComment(comment);
                Div();
            }
        }

        public void TxtComment(string comment)
        {
            if (AreWeWriting)
            {
                TxtWriter.Write(comment);
            }
        }

        public void DataPoint(double dValue)
        {
            TxtWriter.Write(dValue.ToString(FORMAT));
        }

        public void Comment(string comment, double dataValue)
        {
            Txt(comment);
                TxtWriter.Write(dataValue.ToString(FORMAT));
        }

        public void DataPointWithSpace(double dValue)
        {
                DataPoint(dValue);
                Div();
        }

        public void NewLine()
        {
            // Ends the current row. Values written with DataPointWithSpace leave a trailing
            // separator before this.
            TxtWriter.WriteLine("");
        }

        public void Txt(string comment)
        {
            TxtWriter.Write(comment);
        }

        public void SetDiv(string div)
        {
            DEV = div;
        }

        public void Div()
        {
            TxtWriter.Write(DEV);
        }

        public void TxtLine()
        {
            // Writes a dashed separator without a line break. Call NewLine to end it.
            TxtWriter.Write("----------");
        }
    }
}
