// Positions of a gui element in its location (see MHGuiLocation.GetPosition).
// LEFT is the location's first position, its X, Y point.
public static class MHGuiAlignPosition
{
	public const int LEFT = 0;
}
