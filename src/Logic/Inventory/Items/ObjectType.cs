/*
 * Declares four kinds of object for the inventory items.
 */
namespace Logic.Inventory.Items
{
    public enum ObjectType
    {
        Building,
        Car,
        Object,
        SolidObject
    }
}
