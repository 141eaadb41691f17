using System;
using System.Collections.Generic;

namespace Sytaro.Core.Utils
{
    public class VersionHelper
    {
        //Goes from left to right comparing the version numbers
        //Example: version.9.x > version.8.x; 
        //If versions are the same it continues on and checks version parts again until it has confirmed whether or not its greater, less than or equal to
        public static int CompareVersions(int[] versionNums1, int[] versionNums2)
        {
            int minLength = Math.Min(versionNums1.Length, versionNums2.Length);
            for (int i = 0; i < minLength; i++)
            {
                if (versionNums1[i] > versionNums2[i])
                {
                    return +1;
                }
                else if (versionNums1[i] < versionNums2[i])
                {
                    return -1;
                }
            }
            for (int i = minLength; i < versionNums1.Length; i++)
            {
                if (versionNums1[i] != 0)
                {
                    return versionNums1[i] > 0 ? +1 : -1;
                }
            }
            for (int i = minLength; i < versionNums2.Length; i++)
            {
                if (versionNums2[i] != 0)
                {
                    return versionNums2[i] > 0 ? -1 : +1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Parts that fail to parse become 0, and short versions are padded with zeros: "2.x" gives
        /// [2, 0, 0].
        /// </summary>
        public static int[] GetVersionParts(string version, int expectedLength = 3)
        {
            var versionParts = version.Split(new[] { '.' });

            var outputParts = new List<int>();
            foreach (string versionPart in versionParts)
            {
                int parsedVal;
                int.TryParse(versionPart, out parsedVal);
                outputParts.Add(parsedVal);
            }

            while (outputParts.Count < expectedLength)
            {
                outputParts.Add(0);
            }

            return outputParts.ToArray();
        }
    }
}
