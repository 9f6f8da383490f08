using System.Collections.Generic;

namespace InterfaceFactoryNS.HardWare
{
    /// <summary>
    /// Data holder impelmentation for data as this interface for reading/writing data
    /// </summary>
    /// <typeparam name="T">Data type. Must support =, + and ==</typeparam>
    public class DataSType<T> : IDataSType
    {
        private int mSupportedVersion { get; set; }
        private T data;

        /// <summary>
        /// Create instance of DataType T and add it to list
        /// </summary>
        /// <param name="_data"> initial data</param>
        /// <param name="saveList"> we will add the data instance to this save list</param>
        /// <param name="order">order is order when data inserted into list</param>
        /// <param name="version">version of hardward to support</param>
        public DataSType(T _data, List<IDataSType> saveList, int order, int version = -1)
        {
            data = _data;
            saveList.Add(this);
            mSupportedVersion = version;
        }

        /// <summary>
        /// Add to data, this is used for accumulation of data when averaging
        /// </summary>
        /// <param name="a"></param>
        public void Add(object a)
        {
            // The sum is computed dynamically and cast back to T. For an int T, adding a double
            // gives a double that the cast truncates, so 3 + 1.6 becomes 4.
            data = (T)(data + (dynamic)a);
        }

        /// <summary>
        /// Read/Write array of data to/from file
        /// </summary>
        /// <param name="file">file </param>
        public void FileAction(IFileAccessEQ file)
        {
            // The same call serves reading and writing. The file returns the value read, or hands
            // back the value written.
            data = file.Data<T>(data);
        }

        /// <summary>
        /// Returns the value of the data object
        /// </summary>
        public T Value
        {
            get { return data; }
            set { data = value; }
        }

        /// <summary>
        /// Returns true if the hardware version is supported by the parameter
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool Supported(int version)
        {
            // A negative value on either side means no version limit, so the value is always
            // included.
            if (mSupportedVersion < 0 || version < 0) return true;  // use default case
            // The value applies from its own version onward. For example, a value marked 5 is
            // supported for versions 5, 6 and later but not 4.
            if (version >= mSupportedVersion) return true;
            return false;
        }
    }
}
