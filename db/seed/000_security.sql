-- Menu entries of the security and common pages (application 1, Security; seed.sql made it and its
-- "Security" group with User Setup and User Profile). The sign-in-like pages (UserActivation,
-- UserPasswordReset, AgentLoginPage, ErrorPages) are opened from their links and get no entry.
select pg_temp.seed_menu(1, 'CodeUnitTesting', 'Code Unit Testing', 'CodeUnitTesting/CodeUnitTesting.aspx');
select pg_temp.seed_menu(1, 'MiscApp', 'Misc Document Entry', 'MiscApp/MiscDocEntry.aspx');
select pg_temp.seed_menu(1, 'OnBoarding', 'Gallery', 'EapprovalLORDETRAWebApplication/OnBoarding/Gallery.aspx');
select pg_temp.seed_menu(1, 'OnBoarding', 'News and Events', 'EapprovalLORDETRAWebApplication/OnBoarding/NewsEvents.aspx');
select pg_temp.seed_menu(1, 'OnBoarding', 'Videos', 'EapprovalLORDETRAWebApplication/OnBoarding/Pages/Videos.aspx');

-- Where the user routes keep their files: profile pictures (UserController Upload/View read the reserve
-- word OB_UPLOAD_PATH) and bulk user workbooks (UploadBulkUsers: SM_APPLICATION_SETUP_T.ADMIN_UPLOAD_PATH);
-- the system status (ApplicationSetup/GetSystemStatus) shows the HCM upload folder too. Each word only when no
-- other area's file has it (the first row of a name wins).
insert into sm_application_config_t (config_name, config_value)
select v.n, v.p from (values ('OB_UPLOAD_PATH', '/tmp/welnelix/uploads/onboarding'), ('HCM_UPLOAD_PATH', '/tmp/welnelix/uploads/hcm')) v(n, p)
 where not exists (select 1 from sm_application_config_t c where c.config_name = v.n);
update sm_application_setup_t set admin_upload_path = '/tmp/welnelix/uploads/admin' where admin_upload_path is null;
