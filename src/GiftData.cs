/// <summary>
/// Gift and skill kinds, which GameplayController compares by their int values.
/// </summary>
public enum GiftData
{
    Level,
    SpeedAttack,
    PlusCoin,
    Coin,
    RatioCost,
    Ice,
    Boom
}
