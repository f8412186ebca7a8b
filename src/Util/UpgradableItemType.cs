/*
 * Kinds of upgradable devices and modules, plus UnKnown.
 */
using Microsoft.Win32;


namespace QuataTro.Util
{
	public enum UpgradableItemType
	{
		MarkVIeDevice,
		MarkVIeSDevice,
		IOModule,
		UnKnown
	}
}
