/*
 * The four toy kinds; LevelData.ToyGoals maps each one to a count.
 */
namespace OBTETEC
{
public enum ToyGoal { Toy1, Toy2, Toy3, Toy4 }
}
