/*
 * Defines an empty internal class with only a default constructor.
 */
namespace cylaRia.Sampling
{
    class DataManager
    {
        public DataManager()
        {
        }
    }
}
