namespace CDCD_JasonSerielData.CommonRespond
{
    /// <summary>
    /// NAS接口的返回：success + data
    /// </summary>
    public class NasResult
    {
        public bool success { get; set; }
    }

    public class NasReNameResult : NasResult { }
    public class NasDeleteFileResult : NasResult { }

    public class NasTaskIdResult : NasResult
    {
        public NasTaskId data { get; set; }
    }

    public class NasMd5Result : NasResult
    {
        public NasMd5 data { get; set; }
    }

    public class NasTaskId
    {
        public string taskid { get; set; }
    }

    public class NasMd5
    {
        public string md5 { get; set; }
    }
}
