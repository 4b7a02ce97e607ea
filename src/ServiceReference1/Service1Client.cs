/*
 * The client side of the update service's contract: the channel interface joins the service
 * contract with WCF's client channel, and the client forwards each call to the channel it opens
 * from the named endpoint.
 */
namespace Windows.ServiceReference1 {
    using System.ServiceModel;
    
    
    public interface IService1Channel : Windows.ServiceReference1.IService1, System.ServiceModel.IClientChannel {
    }
    
    /// <summary>The WCF client of the update service (endpoint "BasicHttpBinding_IService1" in App.config).</summary>
    public partial class Service1Client : System.ServiceModel.ClientBase<Windows.ServiceReference1.IService1>, Windows.ServiceReference1.IService1 {
        
        public Service1Client(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public string ComparisonBetweenVersions(string userVersion) {
            return base.Channel.ComparisonBetweenVersions(userVersion);
        }
        
        /// <summary>
        /// Returns the service's task without awaiting it.
        /// </summary>
        public System.Threading.Tasks.Task<string> ComparisonBetweenVersionsAsync(string userVersion) {
            return base.Channel.ComparisonBetweenVersionsAsync(userVersion);
        }
    }
}
