/// <summary>
/// Map identifiers numbered from 1 (Classic) to 7 (Bits), unlike the zero-based FeaturedCharacter.
/// </summary>
public enum Map
{
    Classic = 1,
    Rock50 = 2,
    Jazz = 3,
    Reggae = 4,
    Disco = 5,
    Rock80 = 6,
    Bits = 7
}
