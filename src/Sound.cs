/// <summary>
/// Clip numbers of SoundController.listSound; the code also passes 2, 4, 7, 8, 11 and 14 directly.
/// </summary>
public enum Sound
{
    boom = 0,
    enemyDie = 1,
    enemyDieboss = 3,
    towerBreak = 5
}
