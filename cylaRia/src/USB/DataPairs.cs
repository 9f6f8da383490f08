using System;
using System.Collections;
using System.Linq;
using cylaRia.Factory;
using cylaRia.HardWare;

namespace cylaRia.USB
{
    /// <summary>
    /// The values of one message, up to six, kept boxed just as they were given: MessageH unboxes
    /// a request's values by their exact type when it builds the payload, and a reply keeps the
    /// value decoded from its payload in the first element.
    /// </summary>
    public class DataPairs
    {
        public enum ElementE { OneE, TwoE, ThreeE, FourE, FiveE, SixE }

        readonly object[] _mElements;

        public DataPairs(object element1, object element2 = null, object element3 = null,
                         object element4 = null, object element5 = null, object element6 = null)
        {
            _mElements = new[] { element1, element2, element3, element4, element5, element6 };
        }

        public object GetRawData(ElementE element)
        {
            return _mElements[(int)element];
        }

        public object GetElementObject(ElementE element)
        {
            return GetRawData(element);
        }

        /// <summary>
        /// The numeric getters convert whatever number or enum the element holds; an empty element
        /// reads as 0.
        /// </summary>
        public int GetElementInt32(ElementE element)
        {
            return Convert.ToInt32(GetRawData(element));
        }

        public uint GetElementUInt32(ElementE element)
        {
            return Convert.ToUInt32(GetRawData(element));
        }

        public double GetElementDouble(ElementE element)
        {
            return Convert.ToDouble(GetRawData(element));
        }

        public string GetElementString(ElementE element)
        {
            return Convert.ToString(GetRawData(element));
        }

        public int GetElementOneInt32()
        {
            return GetElementInt32(ElementE.OneE);
        }

        public string GetStringType()
        {
            return GetElementString(ElementE.OneE);
        }

        public ObjectInstanceId GetObjectTargetType()
        {
            return (ObjectInstanceId)GetElementOneInt32();
        }

        public PowerLabErrorCode GetPowerLabErrorCode()
        {
            return (PowerLabErrorCode)GetElementOneInt32();
        }

        public ObjectInstanceId[] GetObjectList()
        {
            return GetRawData(ElementE.OneE) as ObjectInstanceId[];
        }

        public ECoderDetails GetECoderDetails()
        {
            return GetRawData(ElementE.OneE) as ECoderDetails;
        }

        public ResourceData GetResourceData()
        {
            return GetRawData(ElementE.OneE) as ResourceData;
        }

        public byte[] GetByteArray()
        {
            return GetRawData(ElementE.OneE) as byte[];
        }

        /// <summary>
        /// The elements that are set, separated by commas; an array shows its items in brackets.
        /// </summary>
        public override string ToString()
        {
            return string.Join(", ", _mElements.Where(element => element != null).Select(element =>
                element is IEnumerable && !(element is string)
                    ? "[" + string.Join(" ", ((IEnumerable)element).Cast<object>()) + "]"
                    : element.ToString()));
        }
    }
}
