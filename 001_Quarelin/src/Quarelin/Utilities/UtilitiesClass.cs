using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace Quarelin.Utilities
{
    public static class UtilitiesClass
    {
        // Licence: the plug-in stops writing analysis input after this date
        public static bool checkExpiryDate = true;
        public static DateTime expiryDate = new DateTime(2026, 8, 1);

        public static bool HasExpired()
        {
            return checkExpiryDate && DateTime.Now > expiryDate;
        }

        /// <summary>
        /// Matches the length of a list to the number of curves by repeating its last item.
        /// Returns false if the list is empty or longer than the curve list.
        /// </summary>
        public static bool AdjustListsForAssignment<T>(List<Curve> curves, List<T> list)
        {
            if (list.Count == 0 || list.Count > curves.Count)
            {
                return false;
            }
            while (list.Count < curves.Count)
            {
                list.Add(list[list.Count - 1]);
            }
            return true;
        }
    }
}
