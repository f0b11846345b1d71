/// <summary>
/// What eating gives: dna is the share of stage progress, added to Controller.DNA.
/// </summary>
[System.Serializable]
public class Food
{
    public float dna;
}
