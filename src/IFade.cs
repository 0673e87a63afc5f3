/*
 * A screen cover driven by Fade: Range 0 leaves the screen clear, 1 covers it.
 */
public interface IFade
{
    float Range { get; set; }
}
