// Stand-in for Unity's Transform: the parent/child tree and local/world placement through the parent chain.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self,
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_kParent;
        internal readonly List<Transform> m_kChildren = new List<Transform>();
        internal Vector3 m_vPos = Vector3.zero;
        internal Quaternion m_qRot = Quaternion.identity;
        internal Vector3 m_vScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return m_vPos; }
            set { m_vPos = value; }
        }

        public Quaternion localRotation
        {
            get { return m_qRot; }
            set { m_qRot = value; }
        }

        public Vector3 localScale
        {
            get { return m_vScale; }
            set { m_vScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_qRot.eulerAngles; }
            set { m_qRot = Quaternion.Euler(value); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(m_vPos, m_qRot, m_vScale);
                return ReferenceEquals(m_kParent, null) ? m : m_kParent.localToWorldMatrix * m;
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get { return localToWorldMatrix.inverse; }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(m_kParent, null) ? m_vPos : m_kParent.TransformPoint(m_vPos); }
            set { m_vPos = ReferenceEquals(m_kParent, null) ? value : m_kParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(m_kParent, null) ? m_qRot : m_kParent.rotation * m_qRot; }
            set { m_qRot = ReferenceEquals(m_kParent, null) ? value : Quaternion.Inverse(m_kParent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            // Multiplies the scales axis by axis and ignores rotation. Unity derives lossyScale
            // from the world matrix, so under a rotated parent with uneven scale the two give
            // different results.
            get { return ReferenceEquals(m_kParent, null) ? m_vScale : Vector3.Scale(m_kParent.lossyScale, m_vScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            return localToWorldMatrix.MultiplyPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            return worldToLocalMatrix.MultiplyPoint(p);
        }

        public Transform parent
        {
            get { return m_kParent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return ReferenceEquals(m_kParent, null) ? this : m_kParent.root; }
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_kParent))
            {
                return;
            }
            Vector3 vPos = position;
            Quaternion qRot = rotation;
            Vector3 vScale = lossyScale;
            List<KeyValuePair<GameObject, bool>> kBefore = EngineHost.ActiveStates(gameObject);
            if (ReferenceEquals(m_kParent, null))
            {
                EngineHost.s_kRoots.Remove(gameObject);
            }
            else
            {
                m_kParent.m_kChildren.Remove(this);
            }
            m_kParent = p;
            if (ReferenceEquals(p, null))
            {
                EngineHost.AddRoot(gameObject);
            }
            else
            {
                p.m_kChildren.Add(this);
            }
            if (worldPositionStays)
            {
                position = vPos;
                rotation = qRot;
                Vector3 s = ReferenceEquals(p, null) ? Vector3.one : p.lossyScale;
                m_vScale = new Vector3(Div(vScale.x, s.x), Div(vScale.y, s.y), Div(vScale.z, s.z));
            }
            if (gameObject.m_bScene)
            {
                EngineHost.ApplyActiveStates(kBefore);
            }
        }

        static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        public int childCount
        {
            get { return m_kChildren.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_kChildren[index];
        }

        public IEnumerator GetEnumerator()
        {
            // Enumerates a copy of the children, so reparenting inside the loop still visits every
            // original child. Unity's enumerator reads the live child list by index.
            return m_kChildren.ToList().GetEnumerator();
        }

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string s in name.Split('/'))
            {
                t = t.m_kChildren.FirstOrDefault(c => c.gameObject.m_strName == s);
                if (ReferenceEquals(t, null))
                {
                    return null;
                }
            }
            return t;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public void DetachChildren()
        {
            foreach (Transform t in m_kChildren.ToArray())
            {
                t.parent = null;
            }
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        public void Translate(Vector3 translation)
        {
            Translate(translation, Space.Self);
        }

        public void Rotate(Vector3 eulerAngles)
        {
            m_qRot = m_qRot * Quaternion.Euler(eulerAngles);
        }

        public void Rotate(float x, float y, float z)
        {
            Rotate(new Vector3(x, y, z));
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position, Vector3.up);
        }

        public void LookAt(Transform target, Vector3 worldUp)
        {
            LookAt(target.position, worldUp);
        }

        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, Vector3.up);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(d, worldUp);
            }
        }
    }
}
