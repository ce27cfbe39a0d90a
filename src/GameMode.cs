/// <summary>
/// Game variants; Program takes one by its exact name from the first argument.
/// </summary>
public enum GameMode
{
    Ball,
    Ball_Cartoon,
    Tank1,
    Tank2,
    Tank3,
    Tank4,
    Tank5,
    Tank6,
    Tank7,
    Tank8,
    Ship1,
    Ship2,
    Ship3,
    Ship4
}
