/*
 * Holds ten text fields describing a project item and ties them to an owning system component. The
 * public properties read and write the fields directly, while the explicit IRequisitionInfo
 * setters first ask PropertyModifiableInfo.CheckModify for permission and then call UpdateDiffs on
 * the component, so edits made through the interface are tracked. XML import fills the fields from
 * attributes by reflection and may push CustomerName and Site up to the owning system; export
 * writes the IRequisitionInfo members back as attributes. Permission data comes from one static
 * list shared by every instance, and search treats the whole object as a single hit.
 */
using System.Reflection;

using QuataTro.Automation;

namespace QuataTro.Util
{
    /// <summary>
    /// Project item specific info, such as company name, requisition number, etc.
    /// The diff technology will pick up on the deserialization of this shared object into separate diff/save file 
    /// and will preserve it properly during a merge operation.  The shared data is ensured to be only processed
    /// with one diff/save file root node because this ensures it is deserialized there and not in any nested tree.
    /// </summary>
    public class RequisitionInfo : IRequisitionInfo, IXmlSerialize, IXmlSerializable, IModifiable, ILocatable
    {
        /// <summary>
        /// Element name under which this object is written to and read from XML.
        /// </summary>
        public const string XmlElementName = "RequisitionInfo";

        /// <summary>
        /// Each field starts as an empty string rather than null, so the empty-string comparisons
        /// in ImportXmlAttributes and the searches in Search get a string even when nothing has
        /// been set.
        /// </summary>
        protected string m_CustomerName = "";
        protected string m_SiteName = "";
        protected string m_RequisitionNumber = "";
        protected string m_DrawingNumber = "";
        protected string m_ProcessApplication = "";
        protected string m_EngineerName = "";
        protected string m_ShopOrderNo = "";
        protected string m_DesignMemoNumber = "";
        protected string m_SerialNumber = "";
        protected string m_MachineSize = "";

        /// <summary>
        /// Owning component; the constructor guarantees it is non-null and implements IProtected,
        /// and other members also cast it to IVersionedComponent, INamedComponent and ILocatable.
        /// </summary>
        protected ISystemComponent m_Component;

        /// <summary>
        /// Static, so one list built on first use serves every instance; entries are cloned before
        /// any change so instances never alter it.
        /// </summary>
        private static PropertyModifiableInfoList m_PmiList;

        #region Constructor and initialization
        /// <summary>
        /// Both checks run before the assignment, so a component that does not implement IProtected
        /// is rejected here instead of failing later in the IProtected cast in
        /// GetPropertyModifiableInfo.
        /// </summary>
        public RequisitionInfo(ISystemComponent component)
        {
            GEException.CheckForNullArgument(component, "component");
            GEException.CheckForNullArgument(component as IProtected, "component");
            m_Component = component;
        }
        #endregion

        #region Properties
        /// <summary>
        /// These setters assign straight to the fields with no permission check and no diff update;
        /// only the explicit IRequisitionInfo setters further down do those.
        /// </summary>
        public string CustomerName
        {
            get { return m_CustomerName; }
            set { m_CustomerName = value; }
        }
        public string Site
        {
            get { return m_SiteName; }
            set { m_SiteName = value; }
        }
        public string RequisitionNumber
        {
            get { return m_RequisitionNumber; }
            set { m_RequisitionNumber = value; }
        }

        public string DrawingNumber
        {
            get { return m_DrawingNumber; }
            set { m_DrawingNumber = value; }
        }

        public string ProcessApplication
        {
            get { return m_ProcessApplication; }
            set { m_ProcessApplication = value; }
        }

        public string Engineer
        {
            get { return m_EngineerName; }
            set { m_EngineerName = value; }
        }

        public string ShopOrderNo
        {
            get { return m_ShopOrderNo; }
            set { m_ShopOrderNo = value; }
        }

        public string DMNumber
        {
            get { return m_DesignMemoNumber; }
            set { m_DesignMemoNumber = value; }
        }

        public string SerialNumber
        {
            get { return m_SerialNumber; }
            set { m_SerialNumber = value; }
        }

        public string MachineSize
        {
            get { return m_MachineSize; }
            set { m_MachineSize = value; }
        }
        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// Reads every matching member from the current element's attributes, then copies
        /// CustomerName and Site up to the owning system, but only where the system's value is
        /// still empty.
        /// </summary>
        public virtual void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            XmlReadUty.ReadMembersFromAttributes(this, reader);
            // For example, imported CustomerName "X" with a system CustomerName of "" sets the
            // system to "X" and marks it modified; if the system already holds a name, it is left
            // alone and not marked.
            if ((CustomerName != "") && (m_Component.TheSystem.CustomerName == ""))
            {
                m_Component.TheSystem.CustomerName = this.CustomerName;
                m_Component.TheSystem.Modified();
            }

            if ((Site != "") && (m_Component.TheSystem.Site == ""))
            {
                m_Component.TheSystem.Site = this.Site;
                m_Component.TheSystem.Modified();
            }
        }

        /// <summary>
        /// Returning false reports that no child element is consumed here; all data travels as
        /// attributes.
        /// </summary>
        public virtual bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            return false;
        }

        /// <summary>
        /// DeclaredOnly limits reflection to members declared on IRequisitionInfo itself, not ones
        /// inherited from other interfaces.
        /// </summary>
        public virtual void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            BindingFlags flags = XmlReflectionUty.DefaultBindingFlags | BindingFlags.DeclaredOnly;
            XmlWriteUty.WriteAttributeMembers(typeof(IRequisitionInfo), this, writer, flags);
        }

        /// <summary>
        /// Left empty because nothing is written as child elements, matching ImportXmlElement.
        /// </summary>
        public virtual void ExportXmlElements(IXmlTextWriterEx writer)
        {
        }
        #endregion

        #region IModifiable Members

        /// <summary>
        /// Throws unless the property is known and, after the access check with modify
        /// authorization requested, is marked Modifiable.Yes.
        /// </summary>
        private void CheckModify(string propName)
        {
            PropertyModifiableInfo pmi = GetPropertyModifiableInfo(propName, true);
            if (pmi == null || pmi.Modifiable != Modifiable.Yes)
                throw new GEException(ExceptionResources.PropertyNotModifiable, propName);
        }

        #region IRequisitionInfo Members

        /// <summary>
        /// Every explicit setter follows the same order: an unchanged value returns early with no
        /// check or diff; CheckModify runs before the field is written, so a refusal leaves the old
        /// value; UpdateDiffs runs afterwards with the same info object and needs the component to
        /// implement IVersionedComponent.
        /// </summary>
        string IRequisitionInfo.ShopOrderNo
        {
            get { return ShopOrderNo; }
            set
            {
                if (ShopOrderNo != value)
                {
                    PropertyModifiableInfo pmi = PropertyModifiableInfo.CheckModify("ShopOrderNo", this);
                    ShopOrderNo = value;
                    PropertyModifiableInfo.UpdateDiffs(pmi, (IVersionedComponent)m_Component);
                }
            }
        }

        string IRequisitionInfo.Engineer
        {
            get { return Engineer; }
            set
            {
                if (Engineer != value)
                {
                    PropertyModifiableInfo pmi = PropertyModifiableInfo.CheckModify("Engineer", this);
                    Engineer = value;
                    PropertyModifiableInfo.UpdateDiffs(pmi, (IVersionedComponent)m_Component);
                }
            }
        }

        string IRequisitionInfo.DrawingNumber
        {
            get { return DrawingNumber; }
            set
            {
                if (DrawingNumber != value)
                {
                    PropertyModifiableInfo pmi = PropertyModifiableInfo.CheckModify("DrawingNumber", this);
                    DrawingNumber = value;
                    PropertyModifiableInfo.UpdateDiffs(pmi, (IVersionedComponent)m_Component);
                }
            }
        }

        string IRequisitionInfo.ProcessApplication
        {
            get { return ProcessApplication; }
            set
            {
                if (ProcessApplication != value)
                {
                    PropertyModifiableInfo pmi = PropertyModifiableInfo.CheckModify("ProcessApplication", this);
                    ProcessApplication = value;
                    PropertyModifiableInfo.UpdateDiffs(pmi, (IVersionedComponent)m_Component);
                }
            }
        }

        string IRequisitionInfo.RequisitionNumber
        {
            get { return RequisitionNumber; }
            set
            {
                if (RequisitionNumber != value)
                {
                    PropertyModifiableInfo pmi = PropertyModifiableInfo.CheckModify("RequisitionNumber", this);
                    RequisitionNumber = value;
                    PropertyModifiableInfo.UpdateDiffs(pmi, (IVersionedComponent)m_Component);
                }
            }
        }

        string IRequisitionInfo.SerialNumber
        {
            get { return SerialNumber; }
            set
            {
                if (SerialNumber != value)
                {
                    PropertyModifiableInfo pmi = PropertyModifiableInfo.CheckModify("SerialNumber", this);
                    SerialNumber = value;
                    PropertyModifiableInfo.UpdateDiffs(pmi, (IVersionedComponent)m_Component);
                }
            }
        }

        string IRequisitionInfo.MachineSize
        {
            get { return MachineSize; }
            set
            {
                if (MachineSize != value)
                {
                    PropertyModifiableInfo pmi = PropertyModifiableInfo.CheckModify("MachineSize", this);
                    MachineSize = value;
                    PropertyModifiableInfo.UpdateDiffs(pmi, (IVersionedComponent)m_Component);
                }
            }
        }

        string IRequisitionInfo.DMNumber
        {
            get { return DMNumber; }
            set
            {
                if (DMNumber != value)
                {
                    PropertyModifiableInfo pmi = PropertyModifiableInfo.CheckModify("DMNumber", this);
                    DMNumber = value;
                    PropertyModifiableInfo.UpdateDiffs(pmi, (IVersionedComponent)m_Component);
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds the shared list on first call, looks the name up, and returns null for unknown
        /// names. A Protected entry becomes a clone marked Yes only when the component's CanAccess
        /// grants the entry's access level; otherwise the shared entry itself is returned
        /// unchanged.
        /// </summary>
        public PropertyModifiableInfo GetPropertyModifiableInfo(string propName, bool authorizeModify)
        {
            if (m_PmiList == null)
            {
                m_PmiList = new PropertyModifiableInfoList();
                // All ten fields are registered as Protected with the lowest change effect, so
                // whether any of them may be edited depends entirely on the CanAccess check below.
                m_PmiList.Add(new PropertyModifiableInfo("CustomerName", Modifiable.Protected, ChangeEffectLevel.Lowest));
                m_PmiList.Add(new PropertyModifiableInfo("Site", Modifiable.Protected, ChangeEffectLevel.Lowest));
                m_PmiList.Add(new PropertyModifiableInfo("RequisitionNumber", Modifiable.Protected, ChangeEffectLevel.Lowest));
                m_PmiList.Add(new PropertyModifiableInfo("DrawingNumber", Modifiable.Protected, ChangeEffectLevel.Lowest));
                m_PmiList.Add(new PropertyModifiableInfo("ProcessApplication", Modifiable.Protected, ChangeEffectLevel.Lowest));
                m_PmiList.Add(new PropertyModifiableInfo("Engineer", Modifiable.Protected, ChangeEffectLevel.Lowest));
                m_PmiList.Add(new PropertyModifiableInfo("ShopOrderNo", Modifiable.Protected, ChangeEffectLevel.Lowest));
                m_PmiList.Add(new PropertyModifiableInfo("DMNumber", Modifiable.Protected, ChangeEffectLevel.Lowest));
                m_PmiList.Add(new PropertyModifiableInfo("SerialNumber", Modifiable.Protected, ChangeEffectLevel.Lowest));
                m_PmiList.Add(new PropertyModifiableInfo("MachineSize", Modifiable.Protected, ChangeEffectLevel.Lowest));
            }
            PropertyModifiableInfo pmi = m_PmiList[propName];
            if (pmi == null)
                return null;
            // Example: "Site" with CanAccess true yields a new object marked Yes; with CanAccess
            // false the caller gets the shared entry still marked Protected, which CheckModify
            // treats as not modifiable.
            if (pmi.Modifiable == Modifiable.Protected && ((IProtected)m_Component).CanAccess(pmi.Access, authorizeModify))
            {
                // Cloning keeps the granted Yes local to this call; writing it into the static
                // entry would grant access to every later caller and every other instance.
                pmi = pmi.Clone() as PropertyModifiableInfo;
                pmi.Modifiable = Modifiable.Yes;
            }
            return pmi;
        }
        #endregion

        #region ILocatable Members

        /// <summary>
        /// The or-chain stops at the first field that matches, so the object is added to the
        /// results at most once no matter how many fields match.
        /// </summary>
        public bool Search(string searchText, HowToSearch howTo, SearchOptions options, SearchResults results)
        {
            bool partFound = false;

            if (SearchResults.SearchString(searchText, CustomerName, howTo, options) ||
                SearchResults.SearchString(searchText, Site, howTo, options) ||
                SearchResults.SearchString(searchText, RequisitionNumber, howTo, options) ||
                SearchResults.SearchString(searchText, DrawingNumber, howTo, options) ||
                SearchResults.SearchString(searchText, ProcessApplication, howTo, options) ||
                SearchResults.SearchString(searchText, Engineer, howTo, options) ||
                SearchResults.SearchString(searchText, ShopOrderNo, howTo, options) ||
                SearchResults.SearchString(searchText, DMNumber, howTo, options) ||
                SearchResults.SearchString(searchText, SerialNumber, howTo, options) ||
                SearchResults.SearchString(searchText, MachineSize, howTo, options))
            {
                results.Add(this);
                partFound = true;
            }

            return partFound;
        }

        /// <summary>
        /// Always returns null, because nothing inside this object can be located separately.
        /// </summary>
        public ILocatable Find(Locator loc, int index)
        {
            // The object being located is never going to have a locator path deeper than itself.
            // This method only gets called if the locator path points to something other than
            // itself, but contained within itself.

            return null;
        }

        /// <summary>
        /// Formed from a fixed prefix plus the owning component's name, so the component must
        /// implement INamedComponent.
        /// </summary>
        public string LocatorID
        {
            get 
            {
                return "RequistionInfo:" + ((INamedComponent)m_Component).Name; 
            }
        }

        /// <summary>
        /// Appends this object's ID to the component's own locator, placing it one level below the
        /// component.
        /// </summary>
        public Locator Location
        {
            get { return ((ILocatable)m_Component).Location.Add(LocatorID); }
        }

        #endregion

        #region Replace

        /// <summary>
        /// Never replaces anything: it always returns false with a null undo record and a change
        /// effect of Nothing, even when Search would match.
        /// </summary>
        public bool Replace(string toBeReplaced, string toReplaceWith, HowToSearch howTo, SearchOptions options,
            SearchResults results, out IUndoRecord undoRecord, out ChangeEffectLevel changeEffect)
        {
            undoRecord = null;
            changeEffect = ChangeEffectLevel.Nothing;
            return false;
        }

        #endregion
    }
}
