using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

class CSV  
{
    public CSV()
    {
    }

    /// <summary>
    /// Reads fields in pairs: the first becomes the ID, the second the name. For
    /// "1,Alpha\r\n2,Beta" this gives {1, Alpha} and {2, Beta}. An odd field left at the end yields
    /// no Assay.
    /// </summary>
    public List<Assay> ParseString(string csv)
    {
        List<Assay> Assays = new List<Assay>();
        Assay CurrAssay = null;
        
        bool incrementID = true;

        //Setting the Regular Expression
        Regex InnerRegExpression = new Regex("([^,\\r\\n])*([^,\\r\\n])");
        // Each match is a run of characters other than commas and line breaks. Empty fields
        // produce no match, so they shift the ID/name pairing.
        MatchCollection Matches = InnerRegExpression.Matches(csv);
        //Looping the match collection till the end of the records
        foreach (Match M in Matches)
        {
            //Assign the CSVTrimmedString variable with the inner value within the regular expression.
            string CSVTrimmedString = M.Value;
            //TrimStart() will remove spaces from the String Start level
            CSVTrimmedString = CSVTrimmedString.TrimStart(' ');
            //TrimEnd() will remove spaces from the String End level
            CSVTrimmedString = CSVTrimmedString.TrimEnd(' ');

            if (incrementID)
            {
                CurrAssay = new Assay();
                // int.Parse throws on a non-numeric first field, which ends the whole parse.
                CurrAssay.ID = int.Parse(CSVTrimmedString);
                incrementID = false;
            }
            else
            {
                
                CurrAssay.Name = CSVTrimmedString;
                incrementID = true;
                // An Assay is added only once its name has been set.
                Assays.Add(CurrAssay);
            }
        }
        
        return Assays;
    }
}
