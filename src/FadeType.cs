/// <summary>
/// Three fade choices, numbered 0, 1 and 2 by implicit sequential values.
/// </summary>
public enum FadeType {
    Normal = 0,
    Normal_Now,
    Now_Now
}
