/// <summary>
/// Theme list in a fixed, zero-based order, from ROCK_n_ROLL_50 to _8_BIT.
/// </summary>
enum PostPaywallTheme
{
    ROCK_n_ROLL_50,
    JAZZ,
    REGGAE,
    DISCO,
    ROCK_n_ROLL_80,
    _8_BIT
}
