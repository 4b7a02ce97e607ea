namespace Windows.ServiceReference1 {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServiceReference1.IService1")]
    public interface IService1 {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService1/ComparisonBetweenVersions", ReplyAction="http://tempuri.org/IService1/ComparisonBetweenVersionsResponse")]
        string ComparisonBetweenVersions(string userVersion);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService1/ComparisonBetweenVersions", ReplyAction="http://tempuri.org/IService1/ComparisonBetweenVersionsResponse")]
        System.Threading.Tasks.Task<string> ComparisonBetweenVersionsAsync(string userVersion);
    }
}
