/*
 * Size units whose ordinal is the power of 1024, as FileUtils uses them.
 */
namespace dsDotNetUtils.Constants
{
    public enum FileUnit
    {
        B,
        KB,
        MB,
        GB
    }
}
