using System;
using System.ServiceModel;

[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
[ServiceContract(ConfigurationName = "IFeedCache")]
public interface IFeedCache
{

    [OperationContract(Action = "http://tempuri.org/IFeedCache/GetData", ReplyAction = "http://tempuri.org/IFeedCache/GetDataResponse")]
    string GetData(int value);

    [OperationContract(Action = "http://tempuri.org/IFeedCache/GetFilterWatchResponse", ReplyAction = "http://tempuri.org/IFeedCache/GetFilterWatchResponseResponse")]
    byte[] GetFilterWatchResponse(byte[] obj);
}
