namespace WelroRix.Maths
{
    public static class MathHelper
    {
        /// <summary>Moves a zero based index by the change, wrapping round at both ends.</summary>
        public static void ModifyZeroBasedIndex(ref int r_iIndex, int _iChange, int _iCount)
        {
            if (_iCount <= 0)
            {
                return;
            }

            r_iIndex = ((r_iIndex + _iChange) % _iCount + _iCount) % _iCount;
        }
    }
}
