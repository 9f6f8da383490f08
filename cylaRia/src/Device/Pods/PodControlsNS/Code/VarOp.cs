/*
 * Decodes a two-byte variable-operation chunk from the ROM importer and applies it to a numbered
 * variable during construction. The first byte picks the target variable and one of eight
 * operations. The second byte is either an immediate operand or, for operation 1, a reference to a
 * second variable plus a sub-operation. Both raw bytes are stored only so PrintType can log them.
 */
using SolmeZa;

namespace cylaRia.Device.Pods.PodControlsNS.Code
{
    class VarOp : BaseInput
    {
        /// <summary>
        /// Raw operation byte: the low five bits are the target variable index (0-31) and the top
        /// three bits are the operation code (0-7).
        /// </summary>
        private readonly byte _chunk2;
        /// <summary>
        /// Raw operand byte, used as an immediate value or, for operation 1, split the same way as
        /// _chunk2.
        /// </summary>
        private readonly byte _chunk3;

        public VarOp(IPodControlsI podControlsI, IsoPodRomImporter dataRm, int length)
            : base(podControlsI, PodConstants.PodChunkType.KPDataVarOp, length)
        {
            _chunk2 = dataRm.GetByte();
            _chunk3 = dataRm.GetByte();

            // Example: a _chunk2 of 0xA3 gives variableId 3 and operation 5, which is add.
            var variableId = _chunk2 & 31; //array to operate on
            var operation = _chunk2 >> 5;

            var rightValue = _chunk3;
            // The target is read once, before any write, and is the left operand of every binary
            // case.
            var leftValue = dataRm.GetVariable(variableId);
            switch (operation)
            {
                case 0:
                    dataRm.SetVariable(variableId, rightValue);
                    break;
                case 1:
                    {
                        //a = b x c
                        var varIndex = (byte)(_chunk3 & 31);
                        // Sub-operation 7 matches no case, so the target stays unchanged.
                        var varOp = (byte)(_chunk3 >> 5);

                        var readValue = dataRm.GetVariable(varIndex);
                        switch (varOp)
                        {
                            case 0:
                                {
                                    dataRm.SetVariable(variableId, readValue);
                                    break;
                                }
                            case 1:
                                {
                                    // Copy and complement ignore leftValue and use only the
                                    // referenced variable.
                                    dataRm.SetVariable(variableId, (byte)(~readValue));
                                    break;
                                }
                            case 2:
                                {
                                    dataRm.SetVariable(variableId, (byte)(leftValue | readValue));
                                    break;
                                }
                            case 3:
                                {
                                    dataRm.SetVariable(variableId, (byte)((uint)leftValue & readValue));
                                    break;
                                }
                            case 4:
                                {
                                    dataRm.SetVariable(variableId, (byte)((uint)leftValue ^ readValue));
                                    break;
                                }
                            case 5:
                                {
                                    // Casting back to byte keeps the low eight bits, so results
                                    // wrap: 200 + 100 stores 44.
                                    dataRm.SetVariable(variableId, (byte)((uint)leftValue + readValue));
                                    break;
                                }
                            case 6:
                                {
                                    dataRm.SetVariable(variableId, (byte)(leftValue - readValue));
                                    break;
                                }
                        }
                    }
                    break;
                case 2:
                    {
                        dataRm.SetVariable(variableId, (byte)(leftValue | rightValue));
                        break;
                    }
                case 3:
                    {
                        // Clears each bit in the target that is set in the immediate operand.
                        dataRm.SetVariable(variableId, (byte)((uint)leftValue & ~rightValue));
                        break;
                    }
                case 4:
                    {
                        dataRm.SetVariable(variableId, (byte)((uint)leftValue ^ rightValue));
                        break;
                    }
                case 5:
                    {
                        dataRm.SetVariable(variableId, (byte)((uint)leftValue + rightValue));
                        break;
                    }
                // If the operand is negative when read as signed, the value shifts right by the
                // operand's complement. Otherwise it shifts left, and the byte cast drops bits
                // past bit 7. Example: 0xFE is -2, and ~-2 is 1, so the shift is right by one.
                case 6:
                    {
                        //shift
                        dataRm.SetVariable(variableId, ((sbyte)rightValue < 0) ? (byte)((uint)leftValue >> ~(sbyte)rightValue) : (byte)((uint)leftValue << rightValue));


                        break;
                    }
                case 7:
                    {
                        //rotate
                        var current = dataRm.GetVariable(variableId);
                        //these can be negative numbers check DOC file. prime example is OPA 59 7e.
                        if (rightValue < 0)
                        {
                            rightValue = (byte)~rightValue;
                        }
                        // This limits the rotate count to the range 0 to 7.
                        rightValue &= 7;
                        // Rotates left within eight bits. Example: 0x81 with a count of 1 gives
                        // 0x102 | 0x01, which cuts to 0x03.
                        dataRm.SetVariable(variableId, (byte)((current << rightValue) | (current >> (8 - rightValue))));
                        break;
                    }
                default:
                    break;
            }
        }


        public override void InitializationObject(PodDetails settings, int parentSelection)
        {
            // Ignores settings and parentSelection and forwards -1.
            ActionState(-1);
        }

        public override void PrintType(int level)
        {
            // Prints lowercase hex without padding, so 0x05 appears as 5.
            var content = "chunk2:" + _chunk2.ToString("x") + " chunk3:" + _chunk3.ToString("x");
            DebugAssertError.LogEvent(EventE.Primary, ChuckName() + content);
        }
    }
}
