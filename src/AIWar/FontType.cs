/*
 * Font styles implicitly numbered from zero; Normal is the default value.
 */
namespace AIWar
{
	public enum FontType : int
	{
		Normal,
		SmallInfo,
		MediumInfo,
		TinyBold,
		SemiMiniscule,
		MediumTooltip,
		MediumBold,
		SmallBold,
		MediumNumbers,
		NormalSmaller,
		ChatText,
	}
}
