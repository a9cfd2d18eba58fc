/// <summary>
/// Holds one duel participant's name, rating, mu, sigma, Photon player and score; the constructor
/// sets everything but score, which starts at 0.
/// </summary>
public class DuelPlayer
{
    public string name;
    public int rating;
    public float mu;
    public float sigma;
    public PhotonPlayer photonPlayer;
    public int score;

    public DuelPlayer(string name, int rating, float mu, float sigma, PhotonPlayer photonPlayer)
    {
        this.name = name;
        this.rating = rating;
        this.mu = mu;
        this.sigma = sigma;
        this.photonPlayer = photonPlayer;
    }
}
