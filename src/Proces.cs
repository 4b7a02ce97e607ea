/*
 * Declares an empty class, Proces, that has no fields or methods.
 */
using System.Runtime.Remoting;
using System.Windows.Threading;
namespace Windows
{
    class Proces
    {


        

    }
}
