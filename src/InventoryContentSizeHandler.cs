/// <summary>
/// The inventory list: one cell more for each item put in, one less for each taken out.
/// </summary>
public class InventoryContentSizeHandler : ContentSizeHandler
{
    void Start()
    {
        Init();
    }

    public void PlusInventorySpace()
    {
        SetCellCount(cellHoriCount, cellVerCount + 1);
        SetContentSize();
    }

    public void MinusInventorySpace()
    {
        SetCellCount(cellHoriCount, cellVerCount - 1);
        SetContentSize();
    }
}
