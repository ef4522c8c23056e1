namespace UpdateHelper
{
    /// <summary>
    /// 更新参数
    /// </summary>
    public class UpdateArguments
    {
        /// <summary>
        /// 源目录
        /// </summary>
        public string? SourceDir { get; set; }

        /// <summary>
        /// 目标目录
        /// </summary>
        public string? TargetDir { get; set; }

        /// <summary>
        /// 主程序进程ID
        /// </summary>
        public int ProcessId { get; set; }

        /// <summary>
        /// 主程序路径
        /// </summary>
        public string? MainExe { get; set; }

        /// <summary>
        /// 启动参数
        /// </summary>
        public string? LaunchArgs { get; set; }

        /// <summary>
        /// ZIP文件路径
        /// </summary>
        public string? ZipPath { get; set; }
    }
}
