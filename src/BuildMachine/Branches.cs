/*
 * Lists the two branch names, master and release, for build machine code.
 */
namespace BuildMachine
{
    public enum Branches
    {
        master,
        release
    }
}
