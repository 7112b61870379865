using System;
namespace ZenraTro
{
    /// <summary>
    /// 个人信息参数集合
    /// </summary>
    public class N25175_Admin_Model
    {
        ///<summary>
        ///@ID识别符.默认值:NULL
        ///</summary>
        private Guid _a_id;
        ///<summary>
        ///@账号.默认值:''
        ///</summary>
        private string _a_user;
        ///<summary>
        ///@密码.默认值:NULL
        ///</summary>
        private string _a_pass;
        ///<summary>
        ///@管理员姓名.默认值:NULL
        ///</summary>
        private string _a_name;
        ///<summary>
        ///@索引(小,优先).默认值:0
        ///</summary>
        private int _a_index;
        ///<summary>
        ///@创建日期.默认值:NULL
        ///</summary>
        private DateTime _a_cdate;
        ///<summary>
        ///@更新日期.默认值:NULL
        ///</summary>
        private DateTime _a_udate;
        ///<summary>
        ///@是否已登录.默认值:false
        ///</summary>
        private bool _a_islogin;
        ///<summary>
        ///@备注.默认值:NULL
        ///</summary>
        private string _a_note;
        ///<summary>
        ///@是否超级管理员.默认值:NULL
        ///</summary>
        private bool _a_isadmin;

        /// <summary>
        ///@ID识别符.默认值:NULL
        /// </summary>
        public Guid a_id
        {
            // A Guid cannot be null, so a new admin holds Guid.Empty until a key is assigned.
            get { return _a_id; }
            set { _a_id = value; }
        }
        /// <summary>
        ///@账号.默认值:''
        /// </summary>
        public string a_user
        {
            get { return _a_user; }
            set { _a_user = value; }
        }
        /// <summary>
        ///@密码.默认值:NULL
        /// </summary>
        public string a_pass
        {
            get { return _a_pass; }
            set { _a_pass = value; }
        }
        /// <summary>
        ///@管理员姓名.默认值:NULL
        /// </summary>
        public string a_name
        {
            get { return _a_name; }
            set { _a_name = value; }
        }
        /// <summary>
        ///@索引(小,优先).默认值:0
        /// </summary>
        public int a_index
        {
            // A smaller index comes first, and the default is 0.
            get { return _a_index; }
            set { _a_index = value; }
        }
        /// <summary>
        ///@创建日期.默认值:NULL
        /// </summary>
        public DateTime a_cdate
        {
            // A DateTime is a value type, so a created date that was never assigned reads as
            // DateTime.MinValue rather than null. Callers that map NULL from the database must
            // pick a value themselves.
            get { return _a_cdate; }
            set { _a_cdate = value; }
        }
        /// <summary>
        ///@更新日期.默认值:NULL
        /// </summary>
        public DateTime a_udate
        {
            get { return _a_udate; }
            set { _a_udate = value; }
        }
        /// <summary>
        ///@是否已登录.默认值:false
        /// </summary>
        public bool a_islogin
        {
            // This is only a stored flag, and nothing in this class sets or clears it on login or
            // logout.
            get { return _a_islogin; }
            set { _a_islogin = value; }
        }
        /// <summary>
        ///@备注.默认值:NULL
        /// </summary>
        public string a_note
        {
            get { return _a_note; }
            set { _a_note = value; }
        }
        /// <summary>
        ///@是否超级管理员.默认值:NULL
        /// </summary>
        public bool a_isAdmin
        {
            // A bool cannot be null, so despite the NULL default in the comment, an admin that was
            // never set is read as false, meaning not a super administrator.
            get { return _a_isadmin; }
            set { _a_isadmin = value; }
        }
    }
    /// <summary>
    /// 预约信息集合
    /// </summary>
    public class N25175_Bespeak_Model
    {
        ///<summary>
        ///@识别符(PK).默认值:NULL
        ///</summary>
        private Guid _b_id;
        ///<summary>
        ///@用户ID.默认值:NULL
        ///</summary>
        private Guid _b_uid;
        ///<summary>
        ///@仪器ID.默认值:NULL
        ///</summary>
        private Guid _b_iid;
        ///<summary>
        ///@样品ID.默认值:NULL
        ///</summary>
        private Guid _b_tid;
        ///<summary>
        ///@开始时间.默认值:NULL
        ///</summary>
        private DateTime _b_start;
        ///<summary>
        ///@结束时间.默认值:NULL
        ///</summary>
        private DateTime _b_end;
        ///<summary>
        ///@索引(大,优先)1 预约 2 确认 3 完成 4 取消 5 超时 .默认值:0
        ///</summary>
        private int _b_index;
        ///<summary>
        ///@测试内容.默认值:NULL
        ///</summary>
        private string _b_testContent;
        ///<summary>
        ///@测试编号.默认值:NULL
        ///</summary>
        private string _b_testNumber;
        ///<summary>
        ///@创建日期.默认值:NULL
        ///</summary>
        private DateTime _b_cdate;
        ///<summary>
        ///@更新日期.默认值:NULL
        ///</summary>
        private DateTime _b_udate;
        ///<summary>
        ///@原因.默认值:NULL
        ///</summary>
        private string _b_note;

        /// <summary>
        ///@识别符(PK).默认值:NULL
        /// </summary>
        public Guid b_id
        {
            // Primary key. It holds Guid.Empty until it is set, so more than one unsaved booking
            // can share that value.
            get { return _b_id; }
            set { _b_id = value; }
        }
        /// <summary>
        ///@用户ID.默认值:NULL
        /// </summary>
        public Guid b_uid
        {
            get { return _b_uid; }
            set { _b_uid = value; }
        }
        /// <summary>
        ///@仪器ID.默认值:NULL
        /// </summary>
        public Guid b_iid
        {
            get { return _b_iid; }
            set { _b_iid = value; }
        }
        /// <summary>
        ///@样品ID.默认值:NULL
        /// </summary>
        public Guid b_tid
        {
            // Refers to a built-in fitting (N25175_TheSampleRod_Model.t_id). Until it is assigned
            // it holds Guid.Empty, so a booking without a fitting cannot be told apart from one
            // with an empty key.
            get { return _b_tid; }
            set { _b_tid = value; }
        }
        /// <summary>
        ///@开始时间.默认值:NULL
        /// </summary>
        public DateTime b_start
        {
            // Start and end are stored as given. Nothing here checks that b_start comes before
            // b_end, or that the slot lies inside the instrument's open times in
            // N25175_Time_Model.
            get { return _b_start; }
            set { _b_start = value; }
        }
        /// <summary>
        ///@结束时间.默认值:NULL
        /// </summary>
        public DateTime b_end
        {
            // A DateTime cannot be null, so a booking whose end was never set holds
            // DateTime.MinValue, not the NULL named in the comment.
            get { return _b_end; }
            set { _b_end = value; }
        }
        /// <summary>
        ///@索引(大,优先)1 预约 2 确认 3 完成 4 取消 5 超时 .默认值:0
        /// </summary>
        public int b_index
        {
            // Status code, where a larger value sorts first: 1 booked, 2 confirmed, 3 completed, 4
            // cancelled, 5 timed out. An unset record holds 0, which matches none of these. The
            // setter accepts any int, so callers must keep the value within 1 to 5.
            get { return _b_index; }
            set { _b_index = value; }
        }
        /// <summary>
        ///@测试内容.默认值:NULL
        /// </summary>
        public string b_testContent
        {
            get { return _b_testContent; }
            set { _b_testContent = value; }
        }
        /// <summary>
        ///@测试编号.默认值:NULL
        /// </summary>
        public string b_testNumber
        {
            get { return _b_testNumber; }
            set { _b_testNumber = value; }
        }
        /// <summary>
        ///@创建日期.默认值:NULL
        /// </summary>
        public DateTime b_cdate
        {
            get { return _b_cdate; }
            set { _b_cdate = value; }
        }
        /// <summary>
        ///@更新日期.默认值:NULL
        /// </summary>
        public DateTime b_udate
        {
            get { return _b_udate; }
            set { _b_udate = value; }
        }
        /// <summary>
        ///@原因.默认值:NULL
        /// </summary>
        public string b_note
        {
            get { return _b_note; }
            set { _b_note = value; }
        }
    }
    /// <summary>
    /// config 配置表
    /// </summary>
    public class N25175_Config_Model
    {
        ///<summary>
        ///@主键.默认值:NULL
        ///</summary>
        private int _cg_id;
        ///<summary>
        ///@配置的值.默认值:NULL
        ///</summary>
        private string _cg_value;
        ///<summary>
        ///@描述信息.默认值:NULL
        ///</summary>
        private string _cg_note;
        ///<summary>
        ///@创建时间.默认值:NULL
        ///</summary>
        private DateTime _cg_cdate;

        /// <summary>
        ///@主键.默认值:NULL
        /// </summary>
        public int cg_id
        {
            // Integer primary key. An unset entry reads as 0, not null.
            get { return _cg_id; }
            set { _cg_id = value; }
        }
        /// <summary>
        ///@配置的值.默认值:NULL
        /// </summary>
        public string cg_value
        {
            // The value is stored as text, so each caller converts it to the type it needs.
            get { return _cg_value; }
            set { _cg_value = value; }
        }
        /// <summary>
        ///@描述信息.默认值:NULL
        /// </summary>
        public string cg_note
        {
            get { return _cg_note; }
            set { _cg_note = value; }
        }
        /// <summary>
        ///@创建时间.默认值:NULL
        /// </summary>
        public DateTime cg_cdate
        {
            get { return _cg_cdate; }
            set { _cg_cdate = value; }
        }
    }
    /// <summary>
    /// 仪器信息参数集合
    /// </summary>
    public class N25175_Instrument_Model
    {
        ///<summary>
        ///@ID识别符.默认值:NULL
        ///</summary>
        private Guid _i_id;
        ///<summary>
        ///@仪器名称.默认值:''
        ///</summary>
        private string _i_name;
        ///<summary>
        ///@是否启用.默认值:false
        ///</summary>
        private bool _i_use;
        ///<summary>
        ///@排序编号(小,优先).默认值:0
        ///</summary>
        private int _i_sort;
        ///<summary>
        ///@索引(大,优先)开放访问 1,半开放访问 2,非开放访问 3.默认值:0
        ///</summary>
        private int _i_index;
        ///<summary>
        ///@创建时间.默认值:NULL
        ///</summary>
        private DateTime _i_cdate;
        ///<summary>
        ///@更新时间.默认值:NULL
        ///</summary>
        private DateTime _i_udate;
        ///<summary>
        ///@统计值.默认值:0
        ///</summary>
        private int _i_staedate;

        /// <summary>
        ///@ID识别符.默认值:NULL
        /// </summary>
        public Guid i_id
        {
            get { return _i_id; }
            set { _i_id = value; }
        }
        /// <summary>
        ///@仪器名称.默认值:''
        /// </summary>
        public string i_name
        {
            get { return _i_name; }
            set { _i_name = value; }
        }
        /// <summary>
        ///@是否启用.默认值:false
        /// </summary>
        public bool i_use
        {
            // False, the default, means the instrument is not enabled.
            get { return _i_use; }
            set { _i_use = value; }
        }
        /// <summary>
        ///@排序编号(小,优先).默认值:0
        /// </summary>
        public int i_sort
        {
            // A smaller sort number is listed first among instruments.
            get { return _i_sort; }
            set { _i_sort = value; }
        }
        /// <summary>
        ///@索引(大,优先)开放访问 1,半开放访问 2,非开放访问 3.默认值:0
        /// </summary>
        public int i_index
        {
            // Access level, where a larger value sorts first: 1 open, 2 semi-open, 3 not open. A
            // fresh object holds 0, which is none of these.
            get { return _i_index; }
            set { _i_index = value; }
        }
        /// <summary>
        ///@创建时间.默认值:NULL
        /// </summary>
        public DateTime i_cdate
        {
            get { return _i_cdate; }
            set { _i_cdate = value; }
        }
        /// <summary>
        ///@更新时间.默认值:NULL
        /// </summary>
        public DateTime i_udate
        {
            get { return _i_udate; }
            set { _i_udate = value; }
        }
        /// <summary>
        ///@统计值.默认值:0
        /// </summary>
        public int i_staedate
        {
            // A counter that starts at 0, even though its name suggests a date.
            get { return _i_staedate; }
            set { _i_staedate = value; }
        }
    }
    /// <summary>
    /// 公告参数集合
    /// </summary>
    public class N25175_Notice_Model
    {
        ///<summary>
        ///@ID识别符.默认值:NULL
        ///</summary>
        private Guid _n_id;
        ///<summary>
        ///@标题.默认值:''
        ///</summary>
        private string _n_title;
        ///<summary>
        ///@内容.默认值:NULL
        ///</summary>
        private string _n_content;
        ///<summary>
        ///@排序编号(小,优先).默认值:0
        ///</summary>
        private int _n_sort;
        ///<summary>
        ///@索引(大,优先)1显示,2隐藏.默认值:0
        ///</summary>
        private int _n_index;
        ///<summary>
        ///@创建日期.默认值:NULL
        ///</summary>
        private DateTime _n_cdate;
        ///<summary>
        ///@更新日期.默认值:NULL
        ///</summary>
        private DateTime _n_udate;

        /// <summary>
        ///@ID识别符.默认值:NULL
        /// </summary>
        public Guid n_id
        {
            get { return _n_id; }
            set { _n_id = value; }
        }
        /// <summary>
        ///@标题.默认值:''
        /// </summary>
        public string n_title
        {
            get { return _n_title; }
            set { _n_title = value; }
        }
        /// <summary>
        ///@内容.默认值:NULL
        /// </summary>
        public string n_content
        {
            get { return _n_content; }
            set { _n_content = value; }
        }
        /// <summary>
        ///@排序编号(小,优先).默认值:0
        /// </summary>
        public int n_sort
        {
            // A smaller sort number is listed first. When two notices share a number, their order
            // is left to the query.
            get { return _n_sort; }
            set { _n_sort = value; }
        }
        /// <summary>
        ///@索引(大,优先)1显示,2隐藏.默认值:0
        /// </summary>
        public int n_index
        {
            // 1 shows the notice and 2 hides it. A new notice starts at 0, which is neither value.
            get { return _n_index; }
            set { _n_index = value; }
        }
        /// <summary>
        ///@创建日期.默认值:NULL
        /// </summary>
        public DateTime n_cdate
        {
            get { return _n_cdate; }
            set { _n_cdate = value; }
        }
        /// <summary>
        ///@更新日期.默认值:NULL
        /// </summary>
        public DateTime n_udate
        {
            get { return _n_udate; }
            set { _n_udate = value; }
        }
    }
    /// <summary>
    /// 内置器材 参数集合
    /// </summary>
    public class N25175_TheSampleRod_Model
    {
        ///<summary>
        ///@ID识别符.默认值:NULL
        ///</summary>
        private Guid _t_id;
        ///<summary>
        ///@内置名称.默认值:''
        ///</summary>
        private string _t_name;
        ///<summary>
        ///@是否启用.默认值:false
        ///</summary>
        private bool _t_use;
        ///<summary>
        ///@排序编号(小,优先).默认值:0
        ///</summary>
        private int _t_sort;
        ///<summary>
        ///@索引(大,优先)开放访问 1,半开放访问 2,非开放访问 3.默认值:0
        ///</summary>
        private int _t_index;
        ///<summary>
        ///@创建时间.默认值:NULL
        ///</summary>
        private DateTime _t_cdate;
        ///<summary>
        ///@更新日期.默认值:NULL
        ///</summary>
        private DateTime _t_udate;

        /// <summary>
        ///@ID识别符.默认值:NULL
        /// </summary>
        public Guid t_id
        {
            get { return _t_id; }
            set { _t_id = value; }
        }
        /// <summary>
        ///@内置名称.默认值:''
        /// </summary>
        public string t_name
        {
            get { return _t_name; }
            set { _t_name = value; }
        }
        /// <summary>
        ///@是否启用.默认值:false
        /// </summary>
        public bool t_use
        {
            // As with i_use, a new fitting starts out not enabled.
            get { return _t_use; }
            set { _t_use = value; }
        }
        /// <summary>
        ///@排序编号(小,优先).默认值:0
        /// </summary>
        public int t_sort
        {
            get { return _t_sort; }
            set { _t_sort = value; }
        }
        /// <summary>
        ///@索引(大,优先)开放访问 1,半开放访问 2,非开放访问 3.默认值:0
        /// </summary>
        public int t_index
        {
            // Uses the same access codes as i_index (1 open, 2 semi-open, 3 not open), and it
            // starts at 0 when unset.
            get { return _t_index; }
            set { _t_index = value; }
        }
        /// <summary>
        ///@创建时间.默认值:NULL
        /// </summary>
        public DateTime t_cdate
        {
            get { return _t_cdate; }
            set { _t_cdate = value; }
        }
        /// <summary>
        ///@更新日期.默认值:NULL
        /// </summary>
        public DateTime t_udate
        {
            get { return _t_udate; }
            set { _t_udate = value; }
        }
    }
    /// <summary>
    /// 时间管理 参数集合
    /// </summary>
    public class N25175_Time_Model
    {
        ///<summary>
        ///@ID识别符.默认值:NULL
        ///</summary>
        private Guid _te_id;
        ///<summary>
        ///@仪器ID.默认值:NULL
        ///</summary>
        private Guid _te_iid;
        ///<summary>
        ///@索引(大,优先)开放时间 1,关闭时间 3.默认值:0
        ///</summary>
        private int _te_index;
        ///<summary>
        ///@开始时间.默认值:NULL
        ///</summary>
        private DateTime _te_start;
        ///<summary>
        ///@结束时间.默认值:NULL
        ///</summary>
        private DateTime _te_end;
        ///<summary>
        ///@创建时间.默认值:NULL
        ///</summary>
        private DateTime _te_cdate;
        ///<summary>
        ///@更新时间.默认值:NULL
        ///</summary>
        private DateTime _te_udate;

        /// <summary>
        ///@ID识别符.默认值:NULL
        /// </summary>
        public Guid te_id
        {
            get { return _te_id; }
            set { _te_id = value; }
        }
        /// <summary>
        ///@仪器ID.默认值:NULL
        /// </summary>
        public Guid te_iid
        {
            // Links the period to an instrument by N25175_Instrument_Model.i_id. Guid.Empty means
            // no instrument was assigned.
            get { return _te_iid; }
            set { _te_iid = value; }
        }
        /// <summary>
        ///@索引(大,优先)开放时间 1,关闭时间 3.默认值:0
        /// </summary>
        public int te_index
        {
            // Only 1 (open) and 3 (closed) are defined, and 2 has no meaning here. A larger value
            // sorts first, so closed periods come before open ones.
            get { return _te_index; }
            set { _te_index = value; }
        }
        /// <summary>
        ///@开始时间.默认值:NULL
        /// </summary>
        public DateTime te_start
        {
            // Start and end mark one period for the instrument named by te_iid. Their order is not
            // checked, and unset values are DateTime.MinValue.
            get { return _te_start; }
            set { _te_start = value; }
        }
        /// <summary>
        ///@结束时间.默认值:NULL
        /// </summary>
        public DateTime te_end
        {
            get { return _te_end; }
            set { _te_end = value; }
        }
        /// <summary>
        ///@创建时间.默认值:NULL
        /// </summary>
        public DateTime te_cdate
        {
            get { return _te_cdate; }
            set { _te_cdate = value; }
        }
        /// <summary>
        ///@更新时间.默认值:NULL
        /// </summary>
        public DateTime te_udate
        {
            get { return _te_udate; }
            set { _te_udate = value; }
        }
    }
    /// <summary>
    /// user_instrument用户对仪器权限表
    /// </summary>
    public class N25175_User_Instrument_Model
    {
        ///<summary>
        ///@ID.默认值:NULL
        ///</summary>
        private Guid _ui_id;
        ///<summary>
        ///@用户id.默认值:NULL
        ///</summary>
        private Guid _ui_uid;
        ///<summary>
        ///@仪器id.默认值:NULL
        ///</summary>
        private Guid _ui_iid;
        ///<summary>
        ///@排序.默认值:NULL
        ///</summary>
        private int _ui_sort;
        ///<summary>
        ///@创建时间.默认值:NULL
        ///</summary>
        private DateTime _ui_cdate;
        ///<summary>
        ///@剩余测试量.默认值:0
        ///</summary>
        private int _ui_number;

        /// <summary>
        ///@ID.默认值:NULL
        /// </summary>
        public Guid ui_id
        {
            get { return _ui_id; }
            set { _ui_id = value; }
        }
        /// <summary>
        ///@用户id.默认值:NULL
        /// </summary>
        public Guid ui_uid
        {
            // Together with ui_iid this pair names the right. The model does not stop two records
            // from holding the same user and instrument pair.
            get { return _ui_uid; }
            set { _ui_uid = value; }
        }
        /// <summary>
        ///@仪器id.默认值:NULL
        /// </summary>
        public Guid ui_iid
        {
            get { return _ui_iid; }
            set { _ui_iid = value; }
        }
        /// <summary>
        ///@排序.默认值:NULL
        /// </summary>
        public int ui_sort
        {
            // Sort order for this right. It is an int, so it reads as 0 when not set, not NULL.
            get { return _ui_sort; }
            set { _ui_sort = value; }
        }
        /// <summary>
        ///@创建时间.默认值:NULL
        /// </summary>
        public DateTime ui_cdate
        {
            get { return _ui_cdate; }
            set { _ui_cdate = value; }
        }
        /// <summary>
        ///@剩余测试量.默认值:0
        /// </summary>
        public int ui_number
        {
            // Remaining test quota for this user on this instrument. The setter takes any int,
            // including zero and negative values, so any check that the quota is not used up has
            // to happen before a booking is written.
            get { return _ui_number; }
            set { _ui_number = value; }
        }
    }
    /// <summary>
    /// 用户表  参数集合
    /// </summary>
    public class N25175_User_Model
    {
        ///<summary>
        ///@ID识别符.默认值:NULL
        ///</summary>
        private Guid _u_id;
        ///<summary>
        ///@用户名.默认值:''
        ///</summary>
        private string _u_name;
        ///<summary>
        ///@账号.默认值:''
        ///</summary>
        private string _u_user;
        ///<summary>
        ///@密码.默认值:NULL
        ///</summary>
        private string _u_pass;
        ///<summary>
        ///@索引(小,优先).默认值:0
        ///</summary>
        private int _u_index;
        ///<summary>
        ///@是否已登录.默认值:false
        ///</summary>
        private bool _u_islogin;
        ///<summary>
        ///@备注.默认值:NULL
        ///</summary>
        private string _u_note;
        ///<summary>
        ///@创建日期.默认值:NULL
        ///</summary>
        private DateTime _u_cdate;
        ///<summary>
        ///@更新日期.默认值:NULL
        ///</summary>
        private DateTime _u_udate;
        ///<summary>
        ///@邮箱.默认值:NULL
        ///</summary>
        private string _u_email;

        /// <summary>
        ///@ID识别符.默认值:NULL
        /// </summary>
        public Guid u_id
        {
            get { return _u_id; }
            set { _u_id = value; }
        }
        /// <summary>
        ///@用户名.默认值:''
        /// </summary>
        public string u_name
        {
            get { return _u_name; }
            set { _u_name = value; }
        }
        /// <summary>
        ///@账号.默认值:''
        /// </summary>
        public string u_user
        {
            // Account name, stored as given. This class does not enforce that it is unique.
            get { return _u_user; }
            set { _u_user = value; }
        }
        /// <summary>
        ///@密码.默认值:NULL
        /// </summary>
        public string u_pass
        {
            get { return _u_pass; }
            set { _u_pass = value; }
        }
        /// <summary>
        ///@索引(小,优先).默认值:0
        /// </summary>
        public int u_index
        {
            // A smaller index comes first, and the default is 0.
            get { return _u_index; }
            set { _u_index = value; }
        }
        /// <summary>
        ///@是否已登录.默认值:false
        /// </summary>
        public bool u_islogin
        {
            get { return _u_islogin; }
            set { _u_islogin = value; }
        }
        /// <summary>
        ///@备注.默认值:NULL
        /// </summary>
        public string u_note
        {
            get { return _u_note; }
            set { _u_note = value; }
        }
        /// <summary>
        ///@创建日期.默认值:NULL
        /// </summary>
        public DateTime u_cdate
        {
            get { return _u_cdate; }
            set { _u_cdate = value; }
        }
        /// <summary>
        ///@更新日期.默认值:NULL
        /// </summary>
        public DateTime u_udate
        {
            get { return _u_udate; }
            set { _u_udate = value; }
        }
        /// <summary>
        ///@邮箱.默认值:NULL
        /// </summary>
        public string u_email
        {
            // The email is stored as given and is not checked for format.
            get { return _u_email; }
            set { _u_email = value; }
        }
    }
    /// <summary>
    /// 电压管理 参数集合
    /// </summary>
    public class N25175_Voltage_Model
    {
        ///<summary>
        ///@ID识别符.默认值:NULL
        ///</summary>
        private Guid _v_id;
        ///<summary>
        ///@仪器ID.默认值:NULL
        ///</summary>
        private Guid _v_iid;
        ///<summary>
        ///@电压.默认值:NULL
        ///</summary>
        private string _v_voltage;
        ///<summary>
        ///@索引(大,优先)开放时间 1,关闭时间 3.默认值:0
        ///</summary>
        private int _v_index;
        ///<summary>
        ///@开始时间.默认值:NULL
        ///</summary>
        private DateTime _v_start;
        ///<summary>
        ///@结束时间.默认值:NULL
        ///</summary>
        private DateTime _v_end;
        ///<summary>
        ///@创建时间.默认值:NULL
        ///</summary>
        private DateTime _v_cdate;
        ///<summary>
        ///@更新时间.默认值:NULL
        ///</summary>
        private DateTime _v_udate;

        /// <summary>
        ///@ID识别符.默认值:NULL
        /// </summary>
        public Guid v_id
        {
            get { return _v_id; }
            set { _v_id = value; }
        }
        /// <summary>
        ///@仪器ID.默认值:NULL
        /// </summary>
        public Guid v_iid
        {
            // Links the voltage setting to an instrument by i_id. Guid.Empty means no instrument
            // was assigned.
            get { return _v_iid; }
            set { _v_iid = value; }
        }
        /// <summary>
        ///@电压.默认值:NULL
        /// </summary>
        public string v_voltage
        {
            // The voltage is kept as text and is not parsed into a number, so any unit or format
            // is left to whoever writes and reads it.
            get { return _v_voltage; }
            set { _v_voltage = value; }
        }
        /// <summary>
        ///@索引(大,优先)开放时间 1,关闭时间 3.默认值:0
        /// </summary>
        public int v_index
        {
            // Uses the same codes as te_index: 1 open and 3 closed, with a larger value first.
            get { return _v_index; }
            set { _v_index = value; }
        }
        /// <summary>
        ///@开始时间.默认值:NULL
        /// </summary>
        public DateTime v_start
        {
            // The period in which this voltage applies. As with the other DateTime fields, an
            // unset value is DateTime.MinValue rather than null.
            get { return _v_start; }
            set { _v_start = value; }
        }
        /// <summary>
        ///@结束时间.默认值:NULL
        /// </summary>
        public DateTime v_end
        {
            get { return _v_end; }
            set { _v_end = value; }
        }
        /// <summary>
        ///@创建时间.默认值:NULL
        /// </summary>
        public DateTime v_cdate
        {
            get { return _v_cdate; }
            set { _v_cdate = value; }
        }
        /// <summary>
        ///@更新时间.默认值:NULL
        /// </summary>
        public DateTime v_udate
        {
            get { return _v_udate; }
            set { _v_udate = value; }
        }
    }
}
