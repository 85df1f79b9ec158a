namespace obmeno.info
{
    public static class OBMENOInfo
    {
        /// <summary>The product code as the markets keep it: without surrounding blanks, in capitals.</summary>
        public static string formatProductCode(string a_exchangeCode, string a_productCode)
        {
            return a_productCode == null ? null : a_productCode.Trim().ToUpperInvariant();
        }
    }
}
