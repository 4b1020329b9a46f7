namespace OBTETEC
{
// What a level asks to collect: a colour, a block family (Bowl_Red counts as Bowl) or an effect.
public enum CollectGoal { None, Red, Yellow, Blue, Green, Purple, Orange, Bubble, Cage, Bowl, Alarm, CardDeck }
}
