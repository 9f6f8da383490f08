/*
 * Walks two enumerators in step and yields, at each position, the sum, difference or product of
 * their current items as T. MoveNext stops at the end of the shorter input. The arithmetic is
 * resolved through dynamic at run time, so a T without the matching operator fails only when
 * Current is read.
 */
using System;
using System.Collections;

namespace InterfaceFactoryNS.Interfaces
{
    public class EnumeratorChain<T> : DataEnumeratorTemplateV2<T>
    {
        protected IEnumerator mEnumData1;
        protected IEnumerator mEnumData2;

        private readonly OperationEnum mOperationEnum;

        public enum OperationEnum
        {
            Add,
            Sub,
            Muil
        }

        /// <summary>
        /// Both inputs are reset here, so the chain starts from the beginning of each, whatever
        /// position they were left at.
        /// </summary>
        public EnumeratorChain(IEnumerator data, IEnumerator data2, OperationEnum operationEnum) 
        {
            mEnumData1 = data;
            mEnumData2 = data2;
            mEnumData1.Reset();
            mEnumData2.Reset();
            mOperationEnum = operationEnum;
        }

        public override bool MoveNext()
        {
            bool retValue;
            retValue = mEnumData1.MoveNext();
            // The second enumerator moves only when the first did; with 3 and 5 items, MoveNext
            // returns true three times, then false.
            if (retValue) retValue = mEnumData2.MoveNext();
            return retValue;
        }

        public override void Reset()
        {
            mEnumData1.Reset();
            mEnumData2.Reset();
        }

        private static T Add(T x, T y)
        {
            dynamic dynamicX = x;
            dynamic dynamicY = y;
            return dynamicX + dynamicY;
        }

        private static T Sub(T x, T y)
        {
            dynamic dynamicX = x;
            dynamic dynamicY = y;
            return dynamicX - dynamicY;
        }

        private static T Mult(T x, T y)
        {
            dynamic dynamicX = x;
            dynamic dynamicY = y;
            return dynamicX * dynamicY;
        }

        public override object Current
        {
            get 
            {
                try
                {
                    T currentData1 = (T) mEnumData1.Current;
                    T currentData2 = (T)mEnumData2.Current;
                    T retValue;

                    // Any value other than Add or Muil falls through to subtraction; items 5 and 3
                    // give 8, 15 or 2.
                    if (mOperationEnum == OperationEnum.Add)
                    {
                        retValue = Add(currentData1, currentData2);
                    }
                    else if (mOperationEnum == OperationEnum.Muil)
                    {
                        retValue = Mult(currentData1, currentData2);
                    }
                    else
                    {
                        retValue = Sub(currentData1, currentData2);
                    }

                    return retValue;
                }
                catch (IndexOutOfRangeException)
                {
                    throw new InvalidOperationException();
                }
            }
        }
    }
}
