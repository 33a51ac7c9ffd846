// Stand-in for RhinoCommon's CommonObject, GeometryBase and Point (geometry base classes carrying user data).
using Rhino.Collections;
using Rhino.DocObjects.Custom;

namespace Rhino.Geometry
{
    public class CommonObject
    {
        private UserDataList m_userData;
        private ArchivableDictionary m_userDictionary;

        /// <summary>
        /// Always true in this stub, unlike RhinoCommon, which reports whether the object's
        /// geometry is valid.
        /// </summary>
        public virtual bool IsValid { get { return true; } }

        public UserDataList UserData { get { return m_userData ?? (m_userData = new UserDataList(this)); } }

        public ArchivableDictionary UserDictionary { get { return m_userDictionary ?? (m_userDictionary = new ArchivableDictionary()); } }

        // gives target a duplicate of each user data (new instance + OnDuplicate) and a copy of the user dictionary
        internal void ClearUserData() { m_userData = null; m_userDictionary = null; }

        internal void CopyUserDataTo(CommonObject target)
        {
            target.m_userData = null;
            target.m_userDictionary = m_userDictionary == null ? null : m_userDictionary.Clone();
            if (m_userData == null) return;
            foreach (UserData data in m_userData.Items) target.UserData.Add(data.DuplicateData());
        }
    }

    public class GeometryBase : CommonObject
    {
        public virtual bool HasBrepForm { get { return false; } }

        public virtual ComponentIndex ComponentIndex() { return new ComponentIndex(ComponentIndexType.InvalidType, -1); }

        public virtual GeometryBase Duplicate()
        {
            GeometryBase copy = (GeometryBase)MemberwiseClone();
            CopyUserDataTo(copy);
            return copy;
        }
    }

    public class Point : GeometryBase
    {
        public Point3d Location { get; set; }

        public Point(Point3d location) { Location = location; }
    }
}
