// Stand-in for the maker's Ctrl library, which is not to be had: only the members this project calls,
// written from their callers.
using System;

namespace Ctrl
{
    public static class Other
    {
        public static string GetDiff(string pTruoc, string pSau, string pTieuDe)
        {
            if ((pTruoc ?? "").Trim().ToUpper() != (pSau ?? "").Trim().ToUpper())
                return ". " + pTieuDe + "[" + pTruoc + "->" + pSau + "]";
            else
                return "";
        }
    }

    public static class Number
    {
        public static decimal ToDecimal(object value)
        {
            if (value == null || value == DBNull.Value || value.ToString() == "")
                return 0;
            return Convert.ToDecimal(value);
        }
    }
}
