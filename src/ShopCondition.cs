// A catalogue tile's condition: true lets the tile be shown or built.
public abstract class ShopCondition
{
	public abstract bool Check();
}
