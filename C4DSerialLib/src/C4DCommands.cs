using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

////////   //////   //////   //////   //////   //////   //////   //////   //////   //////  //////
//  // C4DCommands is the overiding abstract class for all of the specific implementation
//  // of serial commands.
////////   //////   //////   //////   //////   //////   //////   //////   //////   //////  //////

/// The way this works is pretty comlpex
/// C4DCommands.cs contains the abstract class used by all of the commands
/// C4DCommands relies on (need better shorter term than class) a even more abstract
/// class C4DTools.cs that has an assert method, some constants and the cultureInfo which
/// really is just for the comma versus period numeric parsing which in turn casues the
/// conatants defined in C4DTools.
/// The specific implementation of each command is also in a separate cs file
/// Every command has a Print of type Mode, whics is simply set or get
/// Every command has a SetCommand and GetCommand which Open the command for the
/// serial port.
/// SetComand and GetCommand use the abstract methods SetArgumentString as well
/// SetResult, Processreply gets the reply.  It seems like the mResult and the
/// mValidResult perhaps should be inside the methods and not at the class
/// level because the debug statements

namespace C4DSerialLib
{
    /// <summary>
    /// Records whether the command was last prepared as a set or a get.
    /// </summary>
    public enum Mode
    {
       
        SetInfo, GetInfo
    };

    /// <summary>
    /// Base for all text commands. A command builds its command string, receives the reply lines
    /// through SetResult, and splits one line into space-separated tokens held in mResult.
    /// </summary>
    public abstract class C4DCommands:C4DTools
    {
       
        #region Members


        // The controlling task which reads the commands, converts them into a string which is
        // sent to the c4d_Serial defice - determine what mode the command is set to

        public Mode mMode;

        // Some commands require some kind of string processing around the result
        // string is invaild or if the actual GetString call failed


        protected bool mValidResult;
        /// <summary>
        /// When true, the Controller returns without waiting for a reply.
        /// </summary>
        protected bool mThrowAwayResults;


        // Several commands like r (sample) and info, return more than one line of data
        protected List<string> mResult = null;
        
        //  This is the complete serial line of data that came be sent back from the serial device
        // after a command has been sent to it.  Most commands return several pieces of data but
        // some 

        protected List<string> mReceivedData;


        /// <summary>
        /// The expected reply line count plus one; LineCount() subtracts the extra one.
        /// </summary>
        protected int mLineCount2 = 2;
        /// <summary>
        /// Token index within the split reply line; -9999 means a subclass did not set it.
        /// </summary>
        protected int mResultArgument = -9999;
        protected bool mLogMe = true;

        // mCommand is overridden in the set and get methods, some commands have more then
        // one line of pass through.  This addressing scheme produces the correct reply every time
        // each command will have a unique case

        protected string mCommand = "";

        #endregion Members

        /// <summary>
        /// Every command has a specific implementation of the method.  It is on the virtual function
        //list because it needs to have a colloboration with the set value that is part of the
        //command and ths is the place were the two tie together
        /// </summary>
        /// <returns>Returns a formatted string for the command</returns>
        public abstract string SetArgumentString();

        public bool ThrowAwayResults()
        {
            return mThrowAwayResults;
        }

        #region Conersion utilities - base methods



        /// <summary>
        /// Splits reply line 'index' on single spaces and drops empty tokens, so "a  b" gives two
        /// tokens. Returns false when no valid result has been set or when the line index is out of
        /// range.
        /// </summary>
        protected bool ProcessReplyBase(int index)
        {
            if (mValidResult == false)
            {
                return false;
            }

                try
                {
                    mResult = new List<string>();
                    string line = mReceivedData[index];
                    string[] tokens = line.Split(' ');

                    if (tokens.Any())
                    {
                        foreach (var s in tokens)
                        {
                            if (s.Length > 0)
                            {
                                mResult.Add(s);
                            }
                        }
                    }
            }
            catch
            {
                return false;
            }

            return true;
        }


        protected virtual bool GetBool(int index)
        {
            try
            {
                // Parses "True"/"False" text, not on/off; subclasses that get on/off override
                // this.
                return (Convert.ToBoolean(mResult[index], cultureInfo));
            }
            catch
            {
                AssertError("GetBool");
            }

            return (false);
        }

        protected virtual int GetInt(int index)
        {
            try
            {
                return (Convert.ToInt32(mResult[index], cultureInfo));
            }
            catch
            {
                AssertError("GetInt");
            }

            return InValid;
        }

        protected double GetDouble(int index)
        {
            try
            {
                return (Convert.ToDouble(mResult[index], cultureInfo));
            }
            catch
            {
                AssertError("GetDouble");
            }

            return InValid;
        }

        protected double[] GetArrayDouble()
        {
            try
            {
                // Every token on the line must be numeric, or the whole array is discarded and
                // null is returned.
                var da = new double[mResult.Count];
                for (var index = 0; index < mResult.Count; index++)
                {
                    da[index] = (Convert.ToDouble(mResult[index], cultureInfo));
                }
                return (da);
            }
            catch
            {
                AssertError("GetArrayDouble");
            }

            return null;
        }

        protected string GetString(int index)
        {
            try
            {
                return (mResult[index]);
            }
            catch
            {
                AssertError("GetString");
            }

            return "";
        }


        // The serial port calls this to set the result

        #endregion Conersion utilities - base methods



        public void SetResult(List<string> inputData)
        {
            if (inputData == null)
            {
                AssertError("SetResult was NULL");
                mValidResult = false;
                return;
            }

            // The list is kept as given, not copied.
            mValidResult = true;
 
            mReceivedData = inputData;
        }

        /// <summary>
        /// Despite the name, this parses an int token from line 0.
        /// </summary>
        public int ProcessReplyBool()
        {
            var parsed = ProcessReplyBase(0);
            if (parsed)
                return GetInt(mResultArgument);

            return InValid;
        }

        public int ProcessReplyInt()
        {
            var parsed = ProcessReplyBase(0);
            if (parsed)

                return GetInt(mResultArgument);

            return InValid;
        }

        public float ProcessReplyFloat()
        {
            // The float, double and array readers use the last expected line (LineCount() - 1),
            // not line 0.
            var parsed = ProcessReplyBase(LineCount() - 1);
            if (parsed)

                return ((float) GetDouble(mResultArgument));

            return InValid;
        }

        public double ProcessReplyDouble()
        {
            var parsed = ProcessReplyBase(LineCount() - 1);
            if (parsed)

                return GetDouble(mResultArgument);

            return InValid;
        }

        public double[] ProcessAllReplyDouble()
        {
            var parsed = ProcessReplyBase(LineCount() - 1);
            if (parsed)

                return GetArrayDouble();

            return null;
        }

        public bool ProcessReplyBoolean()
        {
            var parsed = ProcessReplyBase(0);
            if (parsed)
            {
                return (GetBool(mResultArgument));
            }

            return (false);
        }

        public string ProcessReplyString()
        {
            var parsed = ProcessReplyBase(0);

            if (parsed)
                return GetString(mResultArgument);

            return "";
        }

        /// <summary>
        /// Returns the tokens of line 0, one per line, or an empty string on failure.
        /// </summary>
        public string GetRawString()
        {
            var parsed = ProcessReplyBase(0);
            var text = new StringBuilder();

            if (mResult != null)
            {
                if (parsed)
                {
                    foreach (var token in mResult) {
                        text.AppendLine(token); }
                }
            }

            return text.ToString();
        }

        public void SetValue()
        {
            mMode = Mode.SetInfo;
        }

        public void GetValue()
        {
            mMode = Mode.GetInfo;
        }

        public virtual string GetCommand()
        {
            return "get " + mCommand;
        }

        public virtual string SetCommand()
        {
            return "set " + mCommand + " " + SetArgumentString();
        }

        public int LineCount()
        {
            // Example: mLineCount2 = 12 gives 11 expected lines.
            return mLineCount2 - 1;
        }

        public bool LogMe()
        {
            return mLogMe;
        }
    }
}
