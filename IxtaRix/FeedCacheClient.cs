[System.Diagnostics.DebuggerStepThrough]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
public class FeedCacheClient : System.ServiceModel.ClientBase<IFeedCache>, IFeedCache {

    public FeedCacheClient() {
    }

    public FeedCacheClient(string endpointConfigurationName) :
            base(endpointConfigurationName) {
    }

    public FeedCacheClient(string endpointConfigurationName, string remoteAddress) :
            base(endpointConfigurationName, remoteAddress) {
    }

    public FeedCacheClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
            base(endpointConfigurationName, remoteAddress) {
    }

    public FeedCacheClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
            base(binding, remoteAddress) {
    }

    public string GetData(int value) {
        return base.Channel.GetData(value);
    }

    public byte[] GetFilterWatchResponse(byte[] obj) {
        return base.Channel.GetFilterWatchResponse(obj);
    }
}
