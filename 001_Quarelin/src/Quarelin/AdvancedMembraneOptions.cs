/*
 * Stores four settable options, an integer projection type, two Rhino vectors mADir and mBDir, and
 * a double mSig12, and writes them out as text. The options have no behaviour of their own.
 */
using Rhino.Geometry;
using System.Text;


namespace Quarelin
{
   public class AdvancedMembraneOptions
   {
      public AdvancedMembraneOptions()
      {
         // The default projection type is 1, mADir points along world X, mBDir along world Y, and
         // mSig12 is zero.
         mProjectionType = 1;
         mADir = new Vector3d(1.0, 0.0, 0.0);
         mBDir = new Vector3d(0.0, 1.0, 0.0);
         mSig12 = 0.0;
      }

      /// <summary>
      /// Arguments are stored exactly as given, with no range check, vector normalisation or
      /// comparison of the two directions.
      /// </summary>
      public AdvancedMembraneOptions(int projectionType, Vector3d aDir, Vector3d bDir, double sig12)
      {
         mProjectionType = projectionType;
         mADir = aDir;
         mBDir = bDir;
         mSig12 = sig12;
      }

      public override string ToString()
      {
         StringBuilder sb = new StringBuilder();
         // Each entry ends with a newline, so the returned text always ends with a trailing
         // newline.
         sb.AppendFormat("Projection Type: {0}\n", mProjectionType);
         sb.AppendFormat("A: {0}\n", mADir);
         sb.AppendFormat("B: {0}\n", mBDir);
         sb.AppendFormat("Sig12: {0}\n", mSig12);
         return sb.ToString();
      }

      private int _mProjectionType;
      public int mProjectionType
      {
         get { return _mProjectionType; }
         set { _mProjectionType = value; }
      }

      private Vector3d _mADir;
      public Vector3d mADir
      {
         get { return _mADir; }
         set { _mADir = value; }
      }

      private Vector3d _mBDir;
      public Vector3d mBDir
      {
         get { return _mBDir; }
         set { _mBDir = value; }
      }

      private double _mSig12;
      public double mSig12
      {
         get { return _mSig12; }
         set { _mSig12 = value; }
      }

   }
}
