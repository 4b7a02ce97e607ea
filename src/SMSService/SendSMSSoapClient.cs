namespace Windows.SMSService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SendSMSSoapClient : System.ServiceModel.ClientBase<SendSMSSoap>, SendSMSSoap {
        
        public SendSMSSoapClient() {
        }
        
        public SendSMSSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SendSMSSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SendSMSSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SendSMSSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Windows.SMSService.SendMessageReturnValues SendMessage(string UserName, string Password, string SenderName, string SendToPhoneNumber, string Message, string CCToEmail, Windows.SMSService.SMSOperation SMSOperation, string DeliveryReportURL, Windows.SMSService.DeliveryReportMask DeliveryReportMask, long DeliveryDelayInMinutes, long ExpirationDelayInMinutes) {
            return base.Channel.SendMessage(UserName, Password, SenderName, SendToPhoneNumber, Message, CCToEmail, SMSOperation, DeliveryReportURL, DeliveryReportMask, DeliveryDelayInMinutes, ExpirationDelayInMinutes);
        }
        
        public Windows.SMSService.SendMessageReturnValues SendMessageWithPrice(string UserName, string Password, string SenderName, string SendToPhoneNumber, string Message, string CCToEmail, Windows.SMSService.SMSOperation SMSOperation, string DeliveryReportURL, Windows.SMSService.DeliveryReportMask DeliveryReportMask, long DeliveryDelayInMinutes, long ExpirationDelayInMinutes, double Price) {
            return base.Channel.SendMessageWithPrice(UserName, Password, SenderName, SendToPhoneNumber, Message, CCToEmail, SMSOperation, DeliveryReportURL, DeliveryReportMask, DeliveryDelayInMinutes, ExpirationDelayInMinutes, Price);
        }
        
        public Windows.SMSService.SendMessageReturnValues SendMessages(string UserName, string Password, string SenderName, object[] SendToPhoneNumbers, string Message, object[] CCToEmails, Windows.SMSService.SMSOperation SMSOperation, string DeliveryReportURL, Windows.SMSService.DeliveryReportMask DeliveryReportMask, long DeliveryDelayInMinutes, long ExpirationDelayInMinutes) {
            return base.Channel.SendMessages(UserName, Password, SenderName, SendToPhoneNumbers, Message, CCToEmails, SMSOperation, DeliveryReportURL, DeliveryReportMask, DeliveryDelayInMinutes, ExpirationDelayInMinutes);
        }
        
        public Windows.SMSService.SendMessageReturnValues SendMessagesWithPrice(string UserName, string Password, string SenderName, object[] SendToPhoneNumbers, string Message, object[] CCToEmails, Windows.SMSService.SMSOperation SMSOperation, string DeliveryReportURL, Windows.SMSService.DeliveryReportMask DeliveryReportMask, long DeliveryDelayInMinutes, long ExpirationDelayInMinutes, double Price) {
            return base.Channel.SendMessagesWithPrice(UserName, Password, SenderName, SendToPhoneNumbers, Message, CCToEmails, SMSOperation, DeliveryReportURL, DeliveryReportMask, DeliveryDelayInMinutes, ExpirationDelayInMinutes, Price);
        }
        
        public Windows.SMSService.SendMessageReturnValues SendMessagesV2(string UserName, string Password, string SenderName, string SendToPhoneNumbers, string CCToEmail, string Message, Windows.SMSService.SMSOperation SMSOperation, long DeliveryDelayInMinutes, long ExpirationDelayInMinutes, Windows.SMSService.MessageOptions MessageOption, double Price) {
            return base.Channel.SendMessagesV2(UserName, Password, SenderName, SendToPhoneNumbers, CCToEmail, Message, SMSOperation, DeliveryDelayInMinutes, ExpirationDelayInMinutes, MessageOption, Price);
        }
        
        public Windows.SMSService.SendSMSMessagesReturenMessageID SendMessagesReturenMessageID(string UserName, string Password, string SenderName, string SendToPhoneNumbers, string CCToEmail, string Message, Windows.SMSService.SMSOperation SMSOperation, long DeliveryDelayInMinutes, long ExpirationDelayInMinutes, Windows.SMSService.MessageOptions MessageOption, string GroupCodes, double Price) {
            return base.Channel.SendMessagesReturenMessageID(UserName, Password, SenderName, SendToPhoneNumbers, CCToEmail, Message, SMSOperation, DeliveryDelayInMinutes, ExpirationDelayInMinutes, MessageOption, GroupCodes, Price);
        }
    }
}
