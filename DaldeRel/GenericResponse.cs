using System.Data;

namespace DaldeRel
{
    /// <summary>
    /// What a platform call answers.
    /// </summary>
    public class GenericResponse
    {
        public DataSet ResponseDataset { get; set; }
    }
}
