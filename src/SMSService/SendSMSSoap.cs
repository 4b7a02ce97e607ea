namespace Windows.SMSService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.smscenter.co.il/", ConfigurationName="SMSService.SendSMSSoap")]
    public interface SendSMSSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smscenter.co.il/SendMessage", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Windows.SMSService.SendMessageReturnValues SendMessage(string UserName, string Password, string SenderName, string SendToPhoneNumber, string Message, string CCToEmail, Windows.SMSService.SMSOperation SMSOperation, string DeliveryReportURL, Windows.SMSService.DeliveryReportMask DeliveryReportMask, long DeliveryDelayInMinutes, long ExpirationDelayInMinutes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smscenter.co.il/SendMessageWithPrice", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Windows.SMSService.SendMessageReturnValues SendMessageWithPrice(string UserName, string Password, string SenderName, string SendToPhoneNumber, string Message, string CCToEmail, Windows.SMSService.SMSOperation SMSOperation, string DeliveryReportURL, Windows.SMSService.DeliveryReportMask DeliveryReportMask, long DeliveryDelayInMinutes, long ExpirationDelayInMinutes, double Price);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smscenter.co.il/SendMessages", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        Windows.SMSService.SendMessageReturnValues SendMessages(string UserName, string Password, string SenderName, object[] SendToPhoneNumbers, string Message, object[] CCToEmails, Windows.SMSService.SMSOperation SMSOperation, string DeliveryReportURL, Windows.SMSService.DeliveryReportMask DeliveryReportMask, long DeliveryDelayInMinutes, long ExpirationDelayInMinutes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smscenter.co.il/SendMessagesWithPrice", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        Windows.SMSService.SendMessageReturnValues SendMessagesWithPrice(string UserName, string Password, string SenderName, object[] SendToPhoneNumbers, string Message, object[] CCToEmails, Windows.SMSService.SMSOperation SMSOperation, string DeliveryReportURL, Windows.SMSService.DeliveryReportMask DeliveryReportMask, long DeliveryDelayInMinutes, long ExpirationDelayInMinutes, double Price);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smscenter.co.il/SendMessagesV2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        Windows.SMSService.SendMessageReturnValues SendMessagesV2(string UserName, string Password, string SenderName, string SendToPhoneNumbers, string CCToEmail, string Message, Windows.SMSService.SMSOperation SMSOperation, long DeliveryDelayInMinutes, long ExpirationDelayInMinutes, Windows.SMSService.MessageOptions MessageOption, double Price);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smscenter.co.il/SendMessagesReturenMessageID", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        Windows.SMSService.SendSMSMessagesReturenMessageID SendMessagesReturenMessageID(string UserName, string Password, string SenderName, string SendToPhoneNumbers, string CCToEmail, string Message, Windows.SMSService.SMSOperation SMSOperation, long DeliveryDelayInMinutes, long ExpirationDelayInMinutes, Windows.SMSService.MessageOptions MessageOption, string GroupCodes, double Price);
    }
}
