/// <summary>
/// Character choices in a fixed order that starts at zero, so _8BIT has the value 6.
/// </summary>
public enum FeaturedCharacter
{
    CLASSIC = 0,
    ROCK50,
    JAZZ,
    REGGAE,
    DISCO,
    ROCK80,
    _8BIT
}
