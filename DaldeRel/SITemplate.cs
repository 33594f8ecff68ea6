namespace DaldeRel.OIDataModel
{
    /// <summary>
    /// The order-interface connection of a session: profile database, queue, session store.
    /// </summary>
    public class SITemplate
    {
        public string OCProfileDBConString { get; set; }
        public string OCMsmqpath { get; set; }
        public string OCSessionRedisURL { get; set; }
        public int OCType { get; set; }
        public string ManagerInstanceId { get; set; }
    }
}
