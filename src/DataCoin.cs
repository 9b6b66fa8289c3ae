/// <summary>
/// Serializable coin and gem balance; the one-argument constructor leaves gem at zero.
/// </summary>
[System.Serializable]
public class DataCoin
{
    public long coin;
    public long gem;

    public DataCoin(long coin, long gem)
    {
        this.coin = coin;
        this.gem = gem;
    }

    public DataCoin(long coin)
    {
        this.coin = coin;
    }
}
