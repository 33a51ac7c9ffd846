/*
 * Attaches to a Rhino point its input-file id and up to three vertex element roles (coupling,
 * connecting, sliding), and turns the role it holds into solver input text or JSON dictionaries.
 * Each writer reads just one of the three references and calls into it with no null check, so the
 * caller must use the writer matching a role that has been set. The text writers return a list of
 * lists of lines, the shape ElementData.getCaratProperties also returns. OnDuplicate assigns the
 * source's id and element fields to the copy.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TeDaSharp.Elements;

namespace TeDaSharp.UserData
{
    /// <summary>
    /// user data of a point: coupling, connecting or sliding point
    /// </summary>
    [Guid("5E81B4D6-2F39-4C7A-8D10-A3C6E95F7B24")]
    public class UserDataPoint : Rhino.DocObjects.Custom.UserData
    {
        private int _id;
        private BRepElementVertexCoupling _coupling;
        private BRepElementVertexConnecting _connecting;
        private BRepElementVertexSliding _sliding;

        /// <summary>
        /// id of the point in the input file (design element of a sliding point)
        /// </summary>
        public int ID { get => _id; set => _id = value; }
        public BRepElementVertexCoupling coupling { get => _coupling; set => _coupling = value; }
        public BRepElementVertexConnecting connecting { get => _connecting; set => _connecting = value; }
        public BRepElementVertexSliding sliding { get => _sliding; set => _sliding = value; }

        public UserDataPoint() { }

        /// <summary>
        /// design element (DE-EL) of a sliding point
        /// </summary>
        public List<List<string>> getCaratProperties(int elementIndex)
        {
            // Only the sliding role is read here; the result is one inner list holding its single
            // design-element line.
            return new List<List<string>> { new List<string> { sliding.getCaratDesignElement(elementIndex) } };
        }

        /// <summary>
        /// brep elements, supports and load cases of a sliding point
        /// </summary>
        public List<List<string>> getCaratPropertiesSliding(ref int BrepEl_ID, int PatchID, ref int counter)
        {
            // BrepEl_ID and counter are passed on by reference, so the sliding element can change
            // them and the caller continues from the new values.
            return sliding.getSlidingElementText(ref BrepEl_ID, PatchID, ref counter);
        }

        public List<List<string>> getCaratPropertiesCoupling(int BrepEl_ID)
        {
            return new List<List<string>> { new List<string> { coupling.getCouplingElementText(BrepEl_ID) } };
        }

        public List<List<string>> getCaratPropertiesConnecting(int BrepEl_ID)
        {
            List<string> text = new List<string>();
            // The connecting text is built twice, once to test and once to add; an empty string
            // leaves the inner list empty instead of adding a blank line.
            if (connecting.getConnectingElementText(BrepEl_ID) != "")
                text.Add(connecting.getConnectingElementText(BrepEl_ID));
            return new List<List<string>> { text };
        }

        public Dictionary<string, object> getCaratPropertiesCouplingJSON(int BrepEl_ID)
        {
            // The Carat and Kratos dictionaries both come from the coupling element and differ
            // only in which of its writers is called.
            return coupling.getCaratCouplingElementTextJSON(BrepEl_ID);
        }

        public Dictionary<string, object> getKratosPropertiesCouplingJSON(int BrepEl_ID)
        {
            return coupling.getKratosCouplingElementTextJSON(BrepEl_ID);
        }

        public Dictionary<string, object> getCaratPropertiesConnectingJSON(int BrepEl_ID)
        {
            // The connecting element's result is wrapped under the single key BRepElements.
            return new Dictionary<string, object> { { "BRepElements", connecting.getConnectingElementTextJSON(BrepEl_ID) } };
        }

        protected override void OnDuplicate(Rhino.DocObjects.Custom.UserData source)
        {
            UserDataPoint src = source as UserDataPoint;
            if (src != null)
            {
                this.ID = src.ID;
                this.coupling = src.coupling;
                this.connecting = src.connecting;
                this.sliding = src.sliding;
            }
        }
    }
}
