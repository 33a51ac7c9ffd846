/*
 * Holds a group ID and a list of coupling IDs. ToString prints a header and then one ID per line.
 */
using System.Collections.Generic;
using System.Text;


namespace Quarelin
{
   public class CouplingFeatures
   {
      /// <summary>
      /// CouplingIDs stays null here, so it must be set before ToString, whose loop reads its
      /// Count.
      /// </summary>
      public CouplingFeatures()
      {
      }

      public CouplingFeatures(int groupID, List<int> couplingIDs)
      {
         GroupID = groupID;
         // The list reference itself is stored, so later changes the caller makes to that list
         // show up here.
         CouplingIDs = couplingIDs;
      }

      public override string ToString()
      {
         StringBuilder sb = new StringBuilder();
         sb.AppendFormat("Group ID: {0}\n", GroupID);
         sb.AppendFormat("Coupling IDs:\n");
         for (int i = 0; i < CouplingIDs.Count; i++)
         {
            sb.AppendFormat("{0}\n", CouplingIDs[i]);
         }
         return sb.ToString();
      }

      private int _GroupID;
      public int GroupID
      {
         get { return _GroupID; }
         set { _GroupID = value; }
      }

      private List<int> _CouplingIDs;
      public List<int> CouplingIDs
      {
         get { return _CouplingIDs; }
         set { _CouplingIDs = value; }
      }
   }
}
