// The blocking spinner shown while a purchase, the shop or a request is pending.
public class LoadingCat : Menu
{
}
