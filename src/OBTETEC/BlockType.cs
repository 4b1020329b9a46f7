/*
 * Names every block type that the level data and board use. The names carry structure: Block
 * splits them at the underscore into a family and a colour, and LevelManager parses "YarnBall_"
 * plus a colour. Sprites are also looked up by the type's name, so renaming a member breaks these
 * lookups. GameDirector resolves Group1 to Group11 through the level's block groups.
 */
namespace OBTETEC
{
// Tiers are consecutive after their base; 20..25 are the plain colours and 32 is Wild; caged Red..Wild are counted six
// types further on, at 26..31 and 38, which no type takes; every block type stays below 150.
public enum BlockType
{
	/// <summary>
	/// Members after an explicit value count up from it. Inserting a member shifts every later
	/// number up to the next explicit value.
	/// </summary>
	Empty = 0, Catnip, Luggage, Ice, Tin, Mouse, MouseVertical, Dynamite, Toy1, Toy2, Toy3, Toy4, CartL, CartR, Slot,
	TikkiMask, AirBalloon, CardDeck, Cannister, Cannister1, Red = 20, Yellow, Blue, Green, Purple, Orange, Wild = 32,
	/// <summary>
	/// The yarn-ball tier starts at 39, just past the slot kept for caged Wild.
	/// </summary>
	YarnBall_Yellow = 39, YarnBall_Red, YarnBall_Blue, YarnBall_Green, YarnBall_Purple, YarnBall_Orange, Catnip_Yellow,
	Catnip_Red, Catnip_Blue, Catnip_Green, Catnip_Purple, Catnip_Orange, Bowl_Yellow, Bowl2_Yellow, Bowl3_Yellow,
	Bowl4_Yellow, Bowl5_Yellow, Bowl_Red, Bowl2_Red, Bowl3_Red, Bowl4_Red, Bowl5_Red, Bowl_Blue, Bowl2_Blue, Bowl3_Blue,
	Bowl4_Blue, Bowl5_Blue, Bowl_Green, Bowl2_Green, Bowl3_Green, Bowl4_Green, Bowl5_Green, Bowl_Purple, Bowl2_Purple,
	Bowl3_Purple, Bowl4_Purple, Bowl5_Purple, Bowl_Orange, Bowl2_Orange, Bowl3_Orange, Bowl4_Orange, Bowl5_Orange, Bowl,
	Bowl2, Bowl3, Bowl4, Bowl5, Alarm_Yellow, Alarm_Red, Alarm_Blue, Alarm_Green, Alarm_Purple, Alarm_Orange,
	CartR_Yellow, CartR_Red, CartR_Blue, CartR_Green, CartR_Purple, CartR_Orange, CartL_Yellow, CartL_Red, CartL_Blue,
	CartL_Green, CartL_Purple, CartL_Orange, Stone_Yellow, Stone_Red, Stone_Blue, Stone_Green, Stone_Purple, Stone_Orange,
	Cannister_Yellow, Cannister1_Yellow, Cannister_Red, Cannister1_Red, Cannister_Blue, Cannister1_Blue, Cannister_Green,
	Cannister1_Green, Cannister_Purple, Cannister1_Purple, Cannister_Orange, Cannister1_Orange, Slot_Yellow, Slot_Red,
	Slot_Blue, Slot_Green, Slot_Purple, Slot_Orange, AirBalloon_Yellow, AirBalloon_Red, AirBalloon_Blue, AirBalloon_Green,
	AirBalloon_Purple, AirBalloon_Orange, AirPlane_Yellow, AirPlane_Red, AirPlane_Blue, AirPlane_Green, AirPlane_Purple,
	AirPlane_Orange, SurpriseGift_Yellow, SurpriseGift_Red, SurpriseGift_Blue, SurpriseGift_Green, SurpriseGift_Purple,
	SurpriseGift_Orange, Ghost, Group1, Group2, Group3, Group4, Group5, Group6, Group7, Group8, Group9, Group10, Group11
}
}
