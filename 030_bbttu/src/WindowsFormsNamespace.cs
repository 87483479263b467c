// The agent's build (net10.0) has no Windows Forms: files that import the namespace without using any of its types
// compile against this empty declaration; on net48 it joins the real namespace.
namespace System.Windows.Forms
{
}
