namespace Menu
{
    /// <summary>
    /// A tab of the inventory menu.
    /// </summary>
    public interface IInventoryScreen
    {
        void ShowUI(bool _value);

        void AppearInInventory();

        void CloseInInventory();

        void ReachFinal(DIRECTIONS _dir, out bool _can_continue);

        void ChangeToGrid(TYPE_OBJECT_INVENTORY _type);
    }
}
