/// <summary>
/// Byte order choice, with BIG_ENDIAN as the default zero value and LITTLE_ENDIAN as 1.
/// </summary>
public enum Endian {
    BIG_ENDIAN,
    LITTLE_ENDIAN
};
