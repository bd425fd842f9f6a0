/// <summary>
/// Bit flags with one power of two per member, so values can be combined with bitwise OR and tested
/// with bitwise AND.
/// </summary>
public enum Bit
{
    SIR_ADAGIO = (1<<0),
    ALEGRETTO = (1<<1),
    STRADY = (1<<2),
    SERENA = (1<<3),

    JINGLE = (1<<4),
    ICE = (1<<5),
    SPIDER = (1<<6),
    DREAMCRACKER = (1<<7),

    BUZZY = (1 << 8),
    SLEEPY = (1 << 9),
    DOREMI = (1 << 10),
    FLEA = (1 << 11),

    TURNTABLE = (1 << 12),
    MUSICAL_AURA = (1 << 13),
    MONOTONY = (1 << 14),
    METRONOME = (1 << 15),

    BUBBLE = (1 << 16),

    TOBOGGAN = (1 << 18),
}
