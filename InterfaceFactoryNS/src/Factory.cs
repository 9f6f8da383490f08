using System;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using SolmeZa;
// ReSharper disable InconsistentNaming

namespace InterfaceFactoryNS
{
    //================================
    //THIS CLASS DOES ALOT
    // * Creates a QuickSetSettings.IQuickSetBaseInterface
    // * Registers QuickSetSettings.IQuickSetBaseInterface
    //
    // * it implements the Singleton pattern,
    // * All objects can be recreated by passing in 
    //      0 - CreateInstance
    //      1 - QuickSetSetting::MyGuid, which indentifies the object uniquely, and indentfies the type of object
    //      2 - Other object which can be used to setup the object
    // * Registering the object is done (usually via an assembly load) by calling Register passing in an activator which derives from us
    // * An object knows it GUID when it registers 
    //================================
    public class Factory
    {
        // map of registered types
        private static readonly Dictionary<System.Guid, IQuickSetBaseInterface> _dict;
        private static readonly Factory instance;
        static bool HasObjectBeenLoaded;
        /// <summary>
        /// _dict and instance are assigned before LoadEd runs. Loaded libraries call Register, and
        /// Register calls Instance and uses _dict while this constructor is still running.
        /// </summary>
        static Factory()
        {
            _dict = new Dictionary<System.Guid, IQuickSetBaseInterface>();
            instance = new Factory();
            // Set before LoadEd so that LoadEd loads the libraries exactly once.
            HasObjectBeenLoaded = false;
            Instance.LoadEd();
        }
        
        /// <summary>
        /// Calling this only touches the type, which runs the static constructor and so the library
        /// loading.
        /// </summary>
        public static void LoadMe()
        {
            //HELPS DO FORCE THIS TO BE LOADED.
        }

        private Factory()
        {
        }
        
        /// <summary>
        /// Each library must be loaded explicitly, because its LoadMyConstructor types only
        /// register once their assembly is in the process.
        /// </summary>
        private void LoadFactory()
        {
            //KEY
            //MANUALY LOAD ANY LIBS WITH [LoadMyConstructor] INTERFACE - have to be loaded to find themselve
            LoadLibraryConstructor("SolmeZa.dll");
            LoadLibraryConstructor("ManagementLayer.dll");
            LoadLibraryConstructor("DataStore.dll");
            LoadLibraryConstructor("InterfaceFactory.dll");
            LoadLibraryConstructor("HardWareInterface.dll");
            LoadLibraryConstructor("cylaRia.dll");
        }


        //======================================================
        // Given an assembly, find a class that implements [LoadMyConstructor]
        // and runs the LOAD function.
        //======================================================
        private static void LoadLibraryConstructor(string assemblyName)
        {
            //
            // 1 try the current exe file first
            //
            bool loaded = FindAndloadMyConstructor(assemblyName);
            if (loaded)
            {
                return;
            }

            //
            // try again but with the full path
            //
            string exeFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string path = Path.Combine(exeFolder, assemblyName);

            loaded = FindAndloadMyConstructor(path);

            if (!loaded)
            {
                DebugAssertError.LogEvent(EventE.CsContextLibrary, IssueLevelE.Alert, "LoadLibrary: Could not load " + path);
            }
        }


        /// <summary>
        /// Returns false on any exception, including one thrown by a library's Load method, so a
        /// failing Load also leads to the full-path retry and the alert.
        /// </summary>
        private static bool FindAndloadMyConstructor(string assemblyName)
        {
            bool retVal = false;
            try
            {
                Assembly assembly = Assembly.LoadFrom(assemblyName);
                FindAndloadMyConstructor(assembly);
                retVal = true;
            }
            catch
            {
                //If there is no dll etc it will get here.               
            }

            return retVal;
        }
        /// <summary>
        /// Every type that lists LoadMyConstructor among its interfaces must have a public static
        /// Load with no parameters. If it does not, loadMethod is null and Invoke throws.
        /// </summary>
        public static void FindAndloadMyConstructor(Assembly assembly)
        {
            Type[] types = assembly.GetTypes();

            for (int i = 0; i < types.Count(); i++)
            {
                Type[] ifaces = types[i].GetInterfaces();
                Type type = types[i];

                if (ifaces.Contains(typeof(LoadMyConstructor)))
                {
                    MethodInfo loadMethod = type.GetMethod("Load", BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Static);
                    loadMethod.Invoke(null, null);
                }
            }
        }

        //==============================================================
        // Gets me a list of classes which can be used to create objects
        //==============================================================
        private static List<T> GetInstances<T>(Assembly assembly)
        {
            // create an instance of every type that is assignable from T.
            return (from t in assembly.GetTypes() where t.GetInterfaces().Contains(typeof(T)) && t.GetConstructor(Type.EmptyTypes) != null select (T)Activator.CreateInstance(t)).ToList();
        }

        //================
        // Singleton
        //================
        public static Factory Instance
        {
            get
            {
                return instance;
            }
        }

        //================
        // Factory Load
        //================
        private void LoadEd()
        {                        
            // Register and Create call this again while loading is still under way; the flag, set
            // before LoadFactory, stops a second load.
            if (!HasObjectBeenLoaded)
            {
                HasObjectBeenLoaded = true;
                LoadFactory();
            }            
        }

        //======================================================================================
        // This is the factory.
        //======================================================================================
        // This for supporting object creation etc;
        // Registering an object is done with QuickSetSettings.IQuickSetBaseInterface, for eeach assembly called.
        // Objects can be created use the Guid/MyGuid settings
        //======================================================================================

        //======================================================================================
        // METHOD CREATE - THIS IS THE BIG DADDY - CALL THIS
        //======================================================================================
        /// <summary>
        /// Create(classId, arg0, ...)
        /// 
        /// Create an instance of type with classId.
        /// </summary>
        /// <param name="classId">Class to create.</param>
        /// <param name="args">Arguments to pass to interface member CreateInstance.</param>
        /// <returns>The created class that derrives from QuickSetSettings.IQuickSetBaseInterface, or NULL.</returns>
        public static IQuickSetBaseInterface Create(GUID_ID.MyGuid classId, params object[] args)
        {
            Instance.LoadEd(); //Who ever calls create, Likly to need it loaded

            IQuickSetBaseInterface item = null;

            if (_dict.TryGetValue(classId.Guid, out item)) //THE BIG DADDY
            {
                // forward call to our factory calling the static member CreateInstance
                // Pass in some extra user defined parameters which can be defined uniquely for every class.
                return item.CreateInstance(item, args);
            }

            foreach (KeyValuePair<Guid, IQuickSetBaseInterface> ks in _dict)
            {
                DebugAssertError.LogEvent(EventE.CsContextLibrary, IssueLevelE.Alert, "IQuickSetBaseInterface::Create key:" + ks.Key.ToString());
            }
            
            return null;
        }

        //======================================================================================
        // The register method, simple single line
        //======================================================================================
        /// <summary>
        /// Register
        /// 
        /// Register QuickSetSettings.IQuickSetBaseInterface derrived classes keyed by class QuickSetSettings.GUID_ID.MyGuid id
        /// </summary>
        /// <param name="bClass"> object that implements a QuickSetBaseInterface</param>
        /// <returns> true if no problem registering.</returns>
        public static bool Register(IQuickSetBaseInterface bClass)
        {
            // lazy initialzier
            Instance.LoadEd(); //not sure if need to load here but just in case
            _dict.Add(bClass.GUIDForClass().Guid, bClass);
            return true;
        }
    }
}
