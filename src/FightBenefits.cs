/// <summary>
/// What a fight brings to the player's chicken.
/// </summary>
public class FightBenefits
{
}
