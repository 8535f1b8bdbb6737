/// <summary>
/// Holds six integer properties; Reset sets every one of them back to 0.
/// </summary>
public class ShinkaParamClass {

    public int Ohukuro { get; set; }

    public int Hosonaga { get; set; }

    public int Stamina { get; set; }

    public int Sweet { get; set; }

    public int Spicy { get; set; }

    public int Rich { get; set; }

    public void Reset()
    {
        this.Ohukuro = 0;
        this.Hosonaga = 0;
        this.Stamina = 0;
        this.Sweet = 0;
        this.Spicy = 0;
        this.Rich = 0;
    }
};
