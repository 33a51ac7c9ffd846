using System;
using System.Drawing;
using Grasshopper.Kernel;

namespace CaratGH
{
    public class CaratGHInfo : GH_AssemblyInfo
    {
        public override string Name
        {
            get
            {
                return "Quarelin";
            }
        }

        public override Bitmap Icon
        {
            get
            {
                //Return a 24x24 pixel bitmap to represent this GHA library.
                return Quarelin.Properties.Resources.vn;
            }
        }

        public override string Description
        {
            get
            {
                //Return a short string describing the purpose of this GHA library.
                return "";
            }
        }

        public override Guid Id
        {
            get
            {
                return new Guid("b563b9e3-98b4-4312-9f25-e69c5d626ecd");
            }
        }

        public override string AuthorName
        {
            get
            {
                //Return a string identifying you or your company.
                return "Example Engineering GmbH, Example City / Example Chair, Example University ";
            }
        }

        public override string AuthorContact
        {
            get
            {
                //Return a string representing your preferred contact details.
                return "Jane Doe, M.Sc. / John Roe, M.Sc.";
            }
        }
    }

    public class QuarelinCategoryIcon : GH_AssemblyPriority
    {
        //
        // Return the loading priority for this assembly.
        //
        public override GH_LoadingInstruction PriorityLoad()
        {
            Grasshopper.Instances.ComponentServer.AddCategoryIcon("Quarelin", Quarelin.Properties.Resources.vn);
            Grasshopper.Instances.ComponentServer.AddCategorySymbolName("Quarelin", 'K');
            return GH_LoadingInstruction.Proceed;
        }
    }
}
