using Microsoft.Win32;

namespace JalnebexConfig
{
    /// <summary>
    /// DB Connection Helper 클래스 입니다.
    /// </summary>
    public class DBConnection
    {
        /// <summary>
        /// DB 연결 정보를 식별하는 Key 값입니다.
        /// </summary>
        public string Name { get { return _name; } }
        public string Protocol { get { return _protocol; } }
        /// <summary>
        /// DB 서버가 위치한 IP 또는, DNS 식별자 입니다.
        /// </summary>
        public string Host { get { return _host; } }
        /// <summary>
        /// DB 서버가 연결에 허용하는 포트입니다.
        /// </summary>
        public int Port { get { return _port; } }
        /// <summary>
        /// DB 서버 연결에 필요한 UserID 입니다.
        /// </summary>
        public string UserId { get { return _userId; } }
        /// <summary>
        /// DB 서버 연결에 필요한 Password 입니다.
        /// </summary>
        public string Password { get { return _password; } }
        /// <summary>
        /// DB 서버의 사용 DB 명칭입니다.
        /// </summary>
        public string Catalog { get { return _catalog; } }
        /// <summary>
        /// 저장된 값을 토대로, 데이터베이스 연결 문자열을 조합합니다.
        /// </summary>
        /// <returns>Sql 문자열: string</returns>
        public string ConnectionString
        {
            get
            {
                return
                    string.Format(_connectionStringTemplete, _host, _catalog, _userId, _password);
            }
        }

        /// <summary>
        /// DB server info (IP, DB Name)가 레지스트리에 저장되어 있는지의 여부를 확인합니다.
        /// </summary>
        public bool HasDBServerInfoOnRegistry
        {
            get
            {
                // A missing value yields null, which ?. passes through, so missing and empty count
                // alike. The registry is read on every access.
                return !string.IsNullOrEmpty(_registryKey.GetValue("DB_SERVER_IP")?.ToString()) && !string.IsNullOrEmpty(_registryKey.GetValue("DB_NAME")?.ToString());
            }
        }
        private string _name = "JalnebexSolution_OP";
        private string _protocol = "";
        private string _host = "192.168.70.200"; // DNS or Physical IP
        private int _port = 1433;
        private string _userId = "db_user";
        private string _password = "<DB_PASSWORD>";
        private string _catalog = "JalnebexSolution_OP";
        private string _connectionStringTemplete = "data source={0}; initial catalog={1}; user id={2}; password={3}; persist security info=true;APP=JalnebexSolution;";
        RegistryKey _registryKey;
        public DBConnection()
        {
            // CreateSubKey opens the key, or creates an empty one on first run, so the registry
            // reads below get a key rather than null.
            _registryKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\DORROBEX\\ATS\\PC_POSITION");
            // Host and catalog are replaced together only when both values are non-empty;
            // otherwise both built-in defaults stay.
            if (HasDBServerInfoOnRegistry)
            {
                _host = _registryKey.GetValue("DB_SERVER_IP").ToString();
                _catalog = _registryKey.GetValue("DB_NAME").ToString();
            }
        }
    }
}
