/*
 * Lists regional sites as enum members with explicit, hand-set integer values.
 */
namespace LocalBay
{
    /// <summary>
    /// Members are out of numeric order, and an int cast to this type that matches none of them
    /// still compiles but has no name.
    /// </summary>
    public enum Global
    {
        United_States__US = 0,
        UK__GB = 3,
        Austria__AT = 16,
        Australia__AU = 15,
        Switzerland__CH = 193,
        Germany__DE = 77,
        Canada_English__ENCA = 2,
        Spain__ES = 186,
        France__FR = 71,
        Belgium_French__FRBE = 23,
        Canada_French__FRCA = 210,
        Hong_Kong__HK = 201,
        Ireland__IE = 205,
        India__IN = 203,
        Italy__IT = 101,
        Malaysia__MY = 207, 
        Netherlands__NL = 146,
        Belgium_Dutch__NLBE = 123,
        Philippines__PH = 211,
        Poland__PL = 212,
        Singapore__SG = 216,
        Sweden__SE = 218
    }
}
