/// <summary>The cat selector, queued after a premium cat is unlocked.</summary>
public class CatSelectorMenu : Menu
{
}
