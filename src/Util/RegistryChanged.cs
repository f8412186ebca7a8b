namespace Ixvevo.San.SanXpert
{
    /// <summary>
    /// Called when the SANXpert registry settings have changed (<see cref="RegistryAtom.OnRegistryChanged"/>).
    /// </summary>
    public delegate void RegistryChanged();
}
