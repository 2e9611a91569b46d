/*
 * Tests a DbException's error code against one fixed value and returns true only on an exact
 * match.
 */
namespace Alvovio.Diag.Framework
{
    public static class DbExceptionExtensions
    {
        public static bool IsFileNotPresent(this DbException ex)
        {
            return ex.ErrorCode == -2147467259;
        }
    }
}
