// What the game's combat shares with the menus and survival mode. The combat itself is not in
// this source: it posts OnEnemyKilled and OnPlayerKilled through ObserverCenter.

public class EnemyKillInfo
{
    public int soul;
    public int score;

    public EnemyKillInfo(int soul, int score)
    {
        this.soul = soul;
        this.score = score;
    }
}
