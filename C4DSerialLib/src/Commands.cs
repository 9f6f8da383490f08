using System;
using System.Collections.Generic;

////   //////   //////   //////   //////   //////   //////   //////   //////   //////   //////  /////
///    This is an attempt to rid C# of the maintance requirements of a seperate case statement for commands,
///    in and ouput types and a serial write and read.  This is the gneric version of all of the C4DCommands


namespace C4DSerialLib
{
    /// <summary>
    /// Describes a command's name, its direction and its argument types. The C4DCommands classes
    /// work without it.
    /// </summary>
    public class Commands
    {
        public CommandE mCommand;
        public CommandType mCommandType;
        public string CommandName { get; set; }
        public InOutOptionsE mDirection;
        public Int16 mInputArguments;
        public DataTypesE[] mInputTypes;
        public Int16 mOutputArguments;
        public DataTypesE[] mOutputTypes;

        public Commands(CommandE command, CommandType commandType, string name, InOutOptionsE direction,
            Int16 inputArguments, DataTypesE[] inputTypes,
            Int16 outputArguments, DataTypesE[] outputTypes)
        {
            mCommand = command;
            CommandName = name;
            mDirection = direction;
            mInputArguments = inputArguments;
            mInputTypes = inputTypes;
            mOutputArguments = outputArguments;
            mOutputTypes = outputTypes;
            mCommandType = commandType;
        }

        bool SetCommand(CommandE command, object[] input)
        {
            return true;
        }

        bool SetCommand(CommandE command, out object[] output)
        {
            output = null;
            return true;
        }

        public enum CommandE
        {
            NameE
        };

        public enum CommandType
        {
            CommandE,
            ChannelCommandE
        };

        public enum DataTypesE
        {
            BoolE,
            Int16E,
            FloatE,
            DoubleE,
            StringE,
            NONE
        };

        public enum InOutOptionsE
        {
            InOnlyE,
            OutOnlyE,
            BothE
        };
    }

    internal class C4DCommands_Template
    {
        private Commands mCommands;
        private object[] mInput;
        // This will get logic that determines if the command is a Channel command
        // and shpuld be prepended with "channel + 1"
        private C4DCommands_Template(Commands commands, object[] input)
        {
            mCommands = commands;
            mInput = input;
        }
    }

    internal class CommandList
    {
        /// <summary>
        /// One entry: "name", which has no inputs and one string output.
        /// </summary>
        private List<Commands> newComannd = new List<Commands>
            {
                new Commands(Commands.CommandE.NameE, 
                   /*type */  Commands.CommandType.CommandE,   
                   /*name */    "name",
                   /*direction*/  Commands.InOutOptionsE.OutOnlyE,
                   /*input count */    0,
                   /*input types */       null,
                   /*output count */   1,
                   /*output types*/     new Commands.DataTypesE[] { Commands.DataTypesE.StringE }
                   ),
           };

      }
}
