namespace QuataTro.Automation
{
	/// <summary>
	/// How far the effect of a change reaches, from none to the whole program; levels are compared with &gt;.
	/// </summary>
	public enum ChangeEffectLevel
	{
		ChangeNone,
		ChangeView,
		Default,
		ChangeEntireProgram
	}
}
