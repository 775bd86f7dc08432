/// <summary>
/// Text languages; MyinfoData.getTextContent looks up each name as a section of the texts asset.
/// </summary>
public enum Language
{
    none = 0,
    CNSimple = 1,
    CNTrad = 2,
    English = 3,
    Japanese = 4,
    German = 5,
    Swedish = 6,
    Korean = 7,
    Danish = 8,
    Thai = 9,
    Arabic = 10,
    Portuguese = 11,
    French = 12,
    Russian = 13,
    CHINESE = 14
}
