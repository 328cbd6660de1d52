namespace LANNOTRA
{
    /// <summary>
    /// settings of an auto-configured module; the control only holds one
    /// </summary>
    public struct AutoConfigStruct
    {
    }
}
