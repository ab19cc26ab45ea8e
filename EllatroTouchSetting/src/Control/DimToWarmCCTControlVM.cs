namespace Ellatro.TouchSetting.Control
{
    /// <summary>
    /// CCT vm of the Dim to Warm strategy: the same values and checks as CCTControlVM, in a class
    /// of its own that the Dim to Warm write steps cast to.
    /// </summary>
    public class DimToWarmCCTControlVM : CCTControlVM
    {
        public DimToWarmCCTControlVM(string propertyName) : base(propertyName)
        {
        }
    }
}
