[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
public partial class UserSettings : global::System.Configuration.ApplicationSettingsBase {
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("true")]
    public bool CallUpgrade {
        get {
            return ((bool)(this["CallUpgrade"]));
        }
        set {
            this["CallUpgrade"] = value;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string GV_UserName {
        get {
            return ((string)(this["GV_UserName"]));
        }
        set {
            this["GV_UserName"] = value;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string GV_Password {
        get {
            return ((string)(this["GV_Password"]));
        }
        set {
            this["GV_Password"] = value;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("true")]
    public bool GV_SavePassword {
        get {
            return ((bool)(this["GV_SavePassword"]));
        }
        set {
            this["GV_SavePassword"] = value;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("false")]
    public bool Outlook_LoadContacts {
        get {
            return ((bool)(this["Outlook_LoadContacts"]));
        }
        set {
            this["Outlook_LoadContacts"] = value;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("true")]
    public bool GMail_LoadContacts {
        get {
            return ((bool)(this["GMail_LoadContacts"]));
        }
        set {
            this["GMail_LoadContacts"] = value;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("true")]
    public bool GMail_UseGVCredentials {
        get {
            return ((bool)(this["GMail_UseGVCredentials"]));
        }
        set {
            this["GMail_UseGVCredentials"] = value;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string GMail_UserName {
        get {
            return ((string)(this["GMail_UserName"]));
        }
        set {
            this["GMail_UserName"] = value;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string GMail_Password {
        get {
            return ((string)(this["GMail_Password"]));
        }
        set {
            this["GMail_Password"] = value;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("false")]
    public bool SMS_Enable {
        get {
            return ((bool)(this["SMS_Enable"]));
        }
        set {
            this["SMS_Enable"] = value;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string SMS_FromEMail {
        get {
            return ((string)(this["SMS_FromEMail"]));
        }
        set {
            this["SMS_FromEMail"] = value;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string SMS_SMTPServer {
        get {
            return ((string)(this["SMS_SMTPServer"]));
        }
        set {
            this["SMS_SMTPServer"] = value;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("false")]
    public bool SMS_EnableSMTPAuth {
        get {
            return ((bool)(this["SMS_EnableSMTPAuth"]));
        }
        set {
            this["SMS_EnableSMTPAuth"] = value;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string SMS_SMTPLogin {
        get {
            return ((string)(this["SMS_SMTPLogin"]));
        }
        set {
            this["SMS_SMTPLogin"] = value;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    public string SMS_SMTPPassword {
        get {
            return ((string)(this["SMS_SMTPPassword"]));
        }
        set {
            this["SMS_SMTPPassword"] = value;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("false")]
    public bool View_Log {
        get {
            return ((bool)(this["View_Log"]));
        }
        set {
            this["View_Log"] = value;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("true")]
    public bool Monitor_Clipboard {
        get {
            return ((bool)(this["Monitor_Clipboard"]));
        }
        set {
            this["Monitor_Clipboard"] = value;
        }
    }
}
