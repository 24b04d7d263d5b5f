// Stand-in for the desktop System.Windows namespace, which some controllers import but do not
// use; it is not part of .NET on this machine.
namespace System.Windows
{
}
