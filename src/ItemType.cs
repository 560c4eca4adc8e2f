// Values are DataProps.type / ItemBuff.ItemType: skins are listed under 100, consumables under 400.
public enum ItemType
{
    Skin = 100,
    Flower = 400,
}
