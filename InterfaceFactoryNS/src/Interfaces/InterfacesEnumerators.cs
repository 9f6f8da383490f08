/*
 * Implements enumerators that step through an IEnumData sample source by position.
 * DataEnumeratorTemplateV2 holds the shared cursor and forwards reads and writes to the source.
 * The subclasses differ in how MoveNext ends and in how Current converts the raw sample.
 * EnumeratorDecimation instead wraps another enumerator, moving that enumerator's cursor in blocks
 * and averaging each block into one float.
 */
using System;
using InterfaceFactoryNS.CommonTypes;


namespace InterfaceFactoryNS.Interfaces
{
#pragma warning disable 660,661

    public class GUID_KEY
#pragma warning restore 660,661
    {
        private string mGuid;
        public GUID_KEY(string guid)
        {
            mGuid = guid; ;
        }
    }

    public abstract class DataEnumeratorTemplateV2<T> :  IDataEnumeratorTemplateV2<T>
    {
        protected virtual IEnumData<T> EnumData{ get; set; }

        /// <summary>
        /// -1 means before the first sample; MoveNext and GetSampleAndMove increment before
        /// reading, so the first step lands on sample 0, and Reset returns the cursor here.
        /// </summary>
        protected   long position = -1;
         
        public virtual int Decimation { get { return 1; } }

         
        /// <summary>
        /// Optional upper bound on the cursor, set through SetLength; only EnumeratorUnits checks
        /// it, and there 0 means no bound.
        /// </summary>
        protected long mLength;

        #region iDataEnumeratorTemplateV2
        public abstract bool MoveNext();

        public long CurrentPosition { get {return position;} }
        /// <summary>
        /// Reads the sample at the cursor and turns an IndexOutOfRangeException from the source
        /// into InvalidOperationException, the exception an enumerator raises when it is read
        /// outside its range.
        /// </summary>
        public virtual object Current
        {
            get
            {
                try
                {
                    return EnumData.GetSample(position);
                }
                catch (IndexOutOfRangeException)
                {
                    throw new InvalidOperationException();
                }
            }
        }
        public virtual void Reset() { position = -1; }
        public IDataEnumeratorTemplateV2<T> GetEnumerator() { return this; }

         /// <summary>
         /// Moves the cursor even when pos is out of range and returns whether it now points at a
         /// sample, so a false result still leaves position at pos.
         /// </summary>
         public bool JumpTo(long pos)
        {
            position = pos;
            return position < TotalNumberOfSamples();
        }

        public virtual long TotalNumberOfSamples() { return EnumData.TotalNumberOfSamples(); }

        public virtual T GetSampleV2(long index) { return EnumData.GetSample(index); }
        public virtual T GetSample(long index) { return EnumData.GetSample(index); }


        public virtual T GetSampleAndMove()
        {
            position++;
            return EnumData.GetSample(position);
        }

        public virtual void AddData(T data) { EnumData.AddData(data); }
        public virtual bool AddData(INewSamples samples) { return EnumData.AddData(samples); }
        public void SetLength(long len) { mLength = len; }

        #endregion
    }

    public class EnumeratorForward<T> : DataEnumeratorTemplateV2<T>
    {
        public EnumeratorForward(IEnumData<T> data) { EnumData = data; }

        protected void SetData(IEnumData<T> data) { EnumData = data; }
        /// <summary>
        /// Leaves the source null; SetData must be called before any member that reads EnumData, or
        /// that call fails with a NullReferenceException.
        /// </summary>
        public EnumeratorForward() { EnumData = null; }

 

        /// <summary>
        /// Steps one sample and reports whether the cursor is still inside the source; a source
        /// with 0 samples gives false on the first call.
        /// </summary>
        public override bool MoveNext()
        {
            position++;
            return position < TotalNumberOfSamples();
        }

    }

    /// <summary>
    /// Presents another float enumerator at a lower rate. Members that would move or write through
    /// it, such as Reset, JumpTo, AddData and CurrentPosition, raise a debug assertion instead.
    /// </summary>
    public class EnumeratorDecimation : IDataEnumeratorTemplateV2<float>
    {
        public int Decimation { get { return mDecimation; } }

        public EnumeratorDecimation(IDataEnumeratorTemplateV2<float> data, int decimation)
        {
            mEnumData = data;
            mDecimation = decimation;
        }
        private readonly int mDecimation;
        private readonly IDataEnumeratorTemplateV2<float> mEnumData;

        
        /// <summary>
        /// The first call jumps the inner cursor to 0, and later calls advance it by the
        /// decimation, clamped to the samples left. With 10 samples and decimation 4 the cursor
        /// visits 0, 4 and 8, then moves by min(2, 4) = 2 to 10, and the call returns false.
        /// </summary>
        public bool MoveNext()
        {
            if (mEnumData.CurrentPosition == -1)
            {
                mEnumData.JumpTo(0);
            }
            else
            {
                var count = Math.Min(mEnumData.TotalNumberOfSamples() - mEnumData.CurrentPosition, mDecimation);
                mEnumData.JumpTo(mEnumData.CurrentPosition + count);
            }
            return mEnumData.CurrentPosition < mEnumData.TotalNumberOfSamples();
        }

        public float GetSampleV2(long index) { return GetSample(index); }
        /// <summary>
        /// Averages up to mDecimation inner samples, starting at the inner index given. At index 8
        /// with 10 samples and decimation 4, count is 2 and the result is the mean of samples 8 and
        /// 9; at index 10, count is 0 and 0/0 gives NaN.
        /// </summary>
        public float GetSample(long index)
        {
            long count = Math.Min(mEnumData.TotalNumberOfSamples() - index, mDecimation);
            double x = 0;
            for (long i = index; i < index + count; i++)
                x += mEnumData.GetSampleV2(i);
            return (float)(x / count);
        }

        #region iEnumerator

              public object Current
        {
            get
            {
                try
                {
                    return GetSample(mEnumData.CurrentPosition);
                }
                catch (IndexOutOfRangeException)
                {
                    throw new InvalidOperationException();
                }
            }
        }

        #endregion

        #region StubOut
             /// <summary>
             /// Rounds up so that a partial last block counts: 10 samples at decimation 4 give
             /// ceil(2.5) = 3.
             /// </summary>
             public long TotalNumberOfSamples() { if (mEnumData == null) return 0; return (long)Math.Ceiling(mEnumData.TotalNumberOfSamples() * (double)1 / Decimation); }
        public void AddData(float data) { SolmeZa.DebugAssertError.Assert0("Assert0()"); }
        public bool AddData(INewSamples samples) { SolmeZa.DebugAssertError.Assert0("Assert0()"); return false; }
        public void Reset() { SolmeZa.DebugAssertError.Assert0("Assert0()"); }
        public long CurrentPosition { get { SolmeZa.DebugAssertError.Assert0("Assert0()"); return -1; } }
        public bool JumpTo(long pos) { SolmeZa.DebugAssertError.Assert0("Assert0()"); return false; }
        public void SetLength(long len) { SolmeZa.DebugAssertError.Assert0("Assert0()"); }
        public float GetSampleAndMove() { SolmeZa.DebugAssertError.Assert0("Assert0()"); return 0; }
        public IDataEnumeratorTemplateV2<float> GetEnumerator() { return this; }

        #endregion
    }

    /// <summary>
    /// Converts each raw sample with the hardware scale and offset, then optionally with user
    /// units, and can report the result relative to a marker value.
    /// </summary>
    public class EnumeratorUnits<T> : DataEnumeratorTemplateV2<T>
    {
        private readonly float volts_scale;
        private readonly float units_offset;
        
        /// <summary>
        /// Set only by the three-argument constructor, and only when the virtual units have
        /// conversion on; while it is false, the user scale and offset are ignored.
        /// </summary>
        bool userUnitsSet;
        readonly float volts_scaleUser;
        readonly float units_offsetUser;

        bool markerSet;
        float markerValue;


        public EnumeratorUnits(IEnumData<T> data, IHardwareUnits units) 
        {
            this.EnumData = data;
            userUnitsSet = false;
            this.markerSet = false;
            if (units != null)
                units.GetScaleAndOffset(out volts_scale, out units_offset);
            else
            {
                volts_scale = 1;
                units_offset = 0;
            }
        }
        public void SetMarker(float value) { markerValue = value; this.markerSet = true;}
        public EnumeratorUnits(IEnumData<T> data, IHardwareUnits hardWareUnits, IVirtualUnits virtualUnits) 
        {
            this.EnumData = data; 
            this.markerSet = false;
            if (hardWareUnits != null)
                hardWareUnits.GetScaleAndOffset(out volts_scale, out units_offset);
            else
            {
                volts_scale = 1;
                units_offset = 0;
            }
            if (virtualUnits != null && virtualUnits.ConversionOn)
            {
                virtualUnits.GetScaleAndOffset(out volts_scaleUser, out units_offsetUser);
                userUnitsSet = true;
            }
            else
                userUnitsSet = false;
        }
        /// <summary>
        /// Stops at the end of the source and, when a length is set, once position passes it; with
        /// mLength 5, positions 0 through 5 are served, six samples in all.
        /// </summary>
        public override bool MoveNext()
        {
            position++;
            return position < TotalNumberOfSamples() && (mLength == 0 || !(position > mLength));
        }

        /// <summary>
        /// Ignores index and returns the converted sample at the current cursor, changed to T.
        /// </summary>
        public override T GetSampleV2(long index) { return (T)Convert.ChangeType(Current, typeof(T)); }

        /// <summary>
        /// Unboxing base.Current to float requires the source samples to be float. With scale 2 and
        /// offset 1, raw 3 gives 7; with marker 1, whose converted value is 3, the result is 4.
        /// User units are applied to both the sample and the marker before the subtraction.
        /// </summary>
        public override object Current
        {
            get
            {
                var value = (float)base.Current;
                if (userUnitsSet)
                    if (!markerSet)
                        return (value * volts_scale + units_offset) * volts_scaleUser + units_offsetUser;
                    else
                        return (value * volts_scale + units_offset) * volts_scaleUser + units_offsetUser - ((this.markerValue * volts_scale + units_offset) * volts_scaleUser + units_offsetUser);
                else
                {
                    if (!markerSet)
                        return value * volts_scale + units_offset;
                    else
                        return value * volts_scale + units_offset - ((this.markerValue * volts_scale + units_offset));
                }
            }
        }


    }


    public class EnumeratorDateTime<T> : DataEnumeratorTemplateV2<T>
    {
        private long mTotalPoints;
        private long mIntervalInMilliseconds;

        public EnumeratorDateTime(IEnumData<T> data, long intervalInMilliseconds, long totalPoints)
        {
            EnumData = data;
            this.mTotalPoints = totalPoints;
            this.mIntervalInMilliseconds = intervalInMilliseconds;
        }

        public override bool MoveNext()
        {
            position++;
            return position < TotalNumberOfSamples();
        }

        /// <summary>
        /// Unboxes the raw sample as float, so T must be float for reads to succeed; MoveNext is
        /// bounded by the source's own sample count.
        /// </summary>
        public override object Current
        {
            get
            {
                return (float)base.Current;
            }
        }
    }
}
