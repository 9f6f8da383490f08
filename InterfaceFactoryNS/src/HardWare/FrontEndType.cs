namespace InterfaceFactoryNS.HardWare
{
    /// <summary>
    /// The kind of front end (or recorder channel) on a hardware channel. The first codes follow
    /// RALVIVODevice.FrontEndNames. Where callers spell one kind several ways, the names are
    /// aliases of one value, so each kind maps to one settings Guid.
    /// </summary>
    public enum FrontEndType
    {
        NotConected = 0,
        NoneAssigned = NotConected,

        eCorderInput = 1,

        eCorderOutPut = 2,
        COutPut = eCorderOutPut,
        FrontEndOutPut = eCorderOutPut,
        Power = eCorderOutPut,

        IsoPod = 3,
        IsoPods = IsoPod,
        IsoTonePortType = IsoPod,

        C4D = 4,
        C4DDevice = C4D,
        C4DFrontEnd = C4D,
        C4DType = C4D,

        QuadStat = 5,
        KMaxH5002007QuadPh = 6,
        KMaxPlusH5002010DualPicostatI = 7,
        KMaxPlusH5002011DualPicostatE = 8,

        Potentiostat = 9,
        Potentiostat_In = Potentiostat,
        PotentiostatFrontEnd = Potentiostat,
        PotentiostatPlus = Potentiostat,
        KPotentiostat = Potentiostat,

        KMAXH5002008QuadT = 10,
        KMax2002001DynamicLoad,
        PotentiostatOutPut,
        feER467,
        feERNULL
    }
}
