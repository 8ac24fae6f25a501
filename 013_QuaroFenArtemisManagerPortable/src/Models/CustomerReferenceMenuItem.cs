using System.Windows.Input;
using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    /// <summary>
    /// List row for a key reference; tapping it runs Command with the reference as its argument.
    /// </summary>
    public class CustomerReferenceMenuItem : MenuItem
    {
        public CustomerReference CustomerReference { get; private set; }

        public CustomerReferenceMenuItem(CustomerReference customerReference, ICommand command)
            : base(customerReference.Name, null, command, customerReference)
        {
            CustomerReference = customerReference;
        }
    }
}
