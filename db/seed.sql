-- Seed data, plainest: what sign-in, app selection and the master layout's menu need.
--
-- Sign in with user name: admin   password: Admin@12345
--
-- The admin row below has no password: db/SeedAdmin (run by db/setup.sh right after this file) sets
-- it through the project's own UserService.ChangePassword (003), so the stored value is the project's PBKDF2
-- hash, and stamps PASSWORD_LAST_CHANGE_DATE so the expiry check passes.
--
-- Ids: organisation 1, branch 1, application 1, role 1, user 1 (admin), menus 1-3 of application 1.

-- Settings row (password policy, expiry, lock). Admin@12345 meets the policy: 8+ characters,
-- an upper case letter, a lower case letter, a digit and a special character from PASS_SC_LIST.
insert into sm_application_setup_t
    (serial_no, company_name, file_extensions_allowed, file_size_limit,
     password_expiry_days, pass_expiry_days_warning, password_min_length, max_login_attempts,
     pass_incl_alph_uc, pass_incl_alph_lc, pass_incl_num, pass_incl_sc, pass_sc_list,
     user_activation_url, password_reset_url, created_by, creation_date)
values
    (1, 'FenleRex', '.pdf,.jpg,.jpeg,.png,.xlsx,.docx', '5',
     180, 15, 8, 5,
     'Y', 'Y', 'Y', 'Y', '@#$%&*!',
     '/NewSecurity/UserActivation.aspx', '/NewSecurity/UserPasswordReset.aspx', 'seed', localtimestamp(0));

-- One organisation with one branch.
insert into tk_organization_setup_t (org_id, org_desc) values (1, 'Head Organisation');
insert into tk_branch_setup_t (org_id, branch_id, branch_desc, default_currency, default_country)
values (1, 1, 'Head Office', 'PKR', '001');

-- One application.
insert into sm_application_setuphd_t
    (application_id, application_desc, app_short_code, active, branch_required, otp_required, created_by, creation_date)
values (1, 'Security', 'SEC', '1', 'Y', 'N', 'seed', localtimestamp(0));

-- One admin role of that application, valid from 2024 with no end.
insert into sm_role_setup_t
    (role_id, role_desc, active, application_id, role_start_date, role_end_date, created_by, creation_date)
values (1, 'Administrator', '1', 1, timestamp '2024-01-01 00:00:00', null, 'seed', localtimestamp(0));

-- Menu of application 1: a "Security" group with the user pages under it (MENU_TYPE 'P' group, 'C' page;
-- MENU_URL relative to the web root). User Setup is the default page AppSelection opens.
insert into sm_application_menu_t
    (application_id, menu_id, menu_desc, menu_desc_detail, menu_url, menu_icon, menu_type,
     parent_menu_id, display_order, active, default_menu, created_by, creation_date)
values
    (1, 1, 'Security',     'Users and security',      null,                                'fas fa-lock',      'P', null, 1, '1', 'N', 'seed', localtimestamp(0)),
    (1, 2, 'User Setup',   'Create and edit users',   'NewSecurity/UserSetup.aspx',        'fas fa-users',     'C', 1,    2, '1', 'N', 'seed', localtimestamp(0)),
    (1, 3, 'User Profile', 'Edit your own profile',   'NewSecurity/UserProfileSetup.aspx', 'fas fa-user-edit', 'C', 1,    3, '1', 'N', 'seed', localtimestamp(0));

-- The admin role may use every menu entry with every right.
insert into sm_app_menu_role_mapping_t
    (application_id, role_id, menu_id, control_view, control_add, control_update, control_delete,
     control_verify, control_approve, created_by, creation_date)
select 1, 1, menu_id, 'Y', 'Y', 'Y', 'Y', 'Y', 'Y', 'seed', localtimestamp(0)
from sm_application_menu_t where application_id = 1;

-- The admin user (password set by db/SeedAdmin, see above): active, not locked, no failed attempts.
insert into sm_users_t
    (userid, username, first_name, last_name, email, phone, active, user_role, allow_menu,
     client_id, entity_id, debug_mode, login_attempts, lock_tag, password, created_by, creation_date)
values
    (1, 'admin', 'System', 'Administrator', 'admin@example.com', null, '1', 'superadmin', 'Y',
     0, 0, 'N', 0, null, null, 'seed', localtimestamp(0));

-- Mappings checked at sign-in (application, organisation), app selection (branch) and the menu (role).
-- Application and role mappings key on the numeric user id; organisation and branch on the user name.
insert into sm_application_user_mapping_t (application_id, userid, created_by, creation_date)
values (1, 1, 'seed', localtimestamp(0));
insert into sm_user_role_mapping_t (application_id, userid, role_id, role_start_date, role_end_date, created_by, creation_date)
values (1, 1, 1, timestamp '2024-01-01 00:00:00', null, 'seed', localtimestamp(0));
insert into sm_user_primary_role_mapping_t (userid, application_id, role_id) values (1, 1, 1);
insert into sm_user_org_mapping_t (org_id, userid) values (1, 'admin');
insert into sm_user_branch_mapping_t (org_id, branch_id, userid) values (1, 1, 'admin');

-- Reserve words the master layout reads (SiteMasterDataModel fails on a missing one), plus the
-- security module's application id and the start-up ones. Application ids all point at application 1,
-- the only one seeded; switches are off.
insert into sm_application_config_t (config_name, config_value) values
    ('SECURITY_MODULE_APP_ID', '1'),
    ('GENERAL_PARAMETER_APP_ID', '1'),
    ('AGENCY_MANAGEMENT_APP_ID', '1'),
    ('ZEAL_FINANCIAL_APP_ID', '1'),
    ('GLAS_APP_ID', '1'),
    ('ILAS_APP_ID', '1'),
    ('GHAS_APP_ID', '1'),
    ('IHAS_APP_ID', '1'),
    ('ZEAL_HCM_APP_ID', '1'),
    ('HRMS_APP_ID', '1'),
    ('REC_APP_ID', '1'),
    ('TERM_APP_ID', '1'),
    ('ONBOARDING_APP_ID', '1'),
    ('LMS_APP_ID', '1'),
    ('GEN_TAK_APP_ID', '1'),
    ('ISSUE_DATE_EDITABLE', 'N'),
    ('PROV_RECEIPT_VOUCHER_TYPE', 'PR'),
    ('KNOCKOFF_VOUCHER_ON_CURRENT_DATE', 'N'),
    ('GLAS_BULK_POSTING', 'N'),
    ('SHOW_WITHOUT_ACCOUNTING', 'N'),
    ('NEW_ADVICE_ENTRY', 'N'),
    ('NEW_VOUCHER_ENTRY', 'N'),
    ('SUITE_ANALYSIS', 'N'),
    ('CR_ON_PROVISIONAL_RECEIPT', 'N'),
    ('NEED_ANALYSIS', 'N'),
    ('OCC_ON_ILLUSTRATION', 'N'),
    ('ILLUSTRATION_V2', 'N'),
    ('CBC_ON_PROPOSAL', 'N'),
    ('ILLUSTRATION_REPORT', 'N'),
    ('MEDICAL_BODY_MANDATORY', 'N'),
    ('PROPOSAL_CASE_MANAGEMENT', 'N'),
    ('BMI_DECIMALS', '2'),
    ('UNDWT_TABS_CUSTOM', 'N'),
    ('TLS_VERSION', '1.2'),
    ('DEFAULT_SENDER_EMAIL', 'noreply@localhost'),
    -- ReportZipService reads it in its static constructor; the controllers holding one can't be made without it.
    ('REPORT_BUNDLE_PATH', '/tmp/welnelix/report_bundles/'),
    -- where ZealMessageUtility keeps each organisation's e-mail templates (CommonParams GetOrgParameterNew s=EmailTemplatesData)
    ('URDU_UPLOAD_PATH', '/tmp/welnelix/uploads/urdu/');

-- The version shown in the layout (ZealVersionUtility reads the newest row).
insert into sm_release_info_t (serial_no, release_version, release_date) values (1, '1.0.0', timestamp '2026-01-01 00:00:00');

-- Helpers for the area files in db/seed/ (loaded after this file, in the same session): each area adds its
-- applications and menu entries through them, without touching the others' rows.
--   pg_temp.seed_app(id, desc, short code)   an application, mapped to the admin with the admin role (role 1)
--   pg_temp.seed_menu(app, group, page, url)  a page under its folder's menu group (made when missing),
--                                              with every right for the admin role
--   pg_temp.seed_param(app, setup name, 'ABBR=Description|...', details' ACTIVE, first row the default)
--                                              a general parameter setup of organisation 1 (header and details),
--                                              numbered after what the application holds already; skipped when present
create function pg_temp.seed_app(p_app numeric, p_desc varchar, p_short varchar) returns void language sql as $$
    insert into sm_application_setuphd_t
        (application_id, application_desc, app_short_code, active, branch_required, otp_required, created_by, creation_date)
    values (p_app, p_desc, p_short, '1', 'Y', 'N', 'seed', localtimestamp(0));
    insert into sm_application_user_mapping_t (application_id, userid, created_by, creation_date)
    values (p_app, 1, 'seed', localtimestamp(0));
    insert into sm_user_role_mapping_t (application_id, userid, role_id, role_start_date, role_end_date, created_by, creation_date)
    values (p_app, 1, 1, timestamp '2024-01-01 00:00:00', null, 'seed', localtimestamp(0));
    insert into sm_user_primary_role_mapping_t (userid, application_id, role_id) values (1, p_app, 1);
$$;

create function pg_temp.seed_menu(p_app numeric, p_group varchar, p_page varchar, p_url varchar) returns void language plpgsql as $$
declare
    v_group numeric;
    v_id    numeric;
begin
    select menu_id into v_group from sm_application_menu_t
     where application_id = p_app and menu_type = 'P' and menu_desc = p_group;
    if v_group is null then
        select coalesce(max(menu_id), 0) + 1 into v_group from sm_application_menu_t where application_id = p_app;
        insert into sm_application_menu_t
            (application_id, menu_id, menu_desc, menu_desc_detail, menu_url, menu_icon, menu_type,
             parent_menu_id, display_order, active, default_menu, created_by, creation_date)
        values (p_app, v_group, p_group, p_group, null, 'fas fa-folder', 'P', null, v_group, '1', 'N', 'seed', localtimestamp(0));
        insert into sm_app_menu_role_mapping_t
            (application_id, role_id, menu_id, control_view, control_add, control_update, control_delete,
             control_verify, control_approve, created_by, creation_date)
        values (p_app, 1, v_group, 'Y', 'Y', 'Y', 'Y', 'Y', 'Y', 'seed', localtimestamp(0));
    end if;
    select coalesce(max(menu_id), 0) + 1 into v_id from sm_application_menu_t where application_id = p_app;
    insert into sm_application_menu_t
        (application_id, menu_id, menu_desc, menu_desc_detail, menu_url, menu_icon, menu_type,
         parent_menu_id, display_order, active, default_menu, created_by, creation_date)
    values (p_app, v_id, p_page, p_page, p_url, 'fas fa-file', 'C', v_group, v_id, '1', 'N', 'seed', localtimestamp(0));
    insert into sm_app_menu_role_mapping_t
        (application_id, role_id, menu_id, control_view, control_add, control_update, control_delete,
         control_verify, control_approve, created_by, creation_date)
    values (p_app, 1, v_id, 'Y', 'Y', 'Y', 'Y', 'Y', 'Y', 'seed', localtimestamp(0));
end $$;

create function pg_temp.seed_param(p_app numeric, p_name varchar, p_rows varchar, p_active varchar default 'Y', p_default boolean default true)
returns void language plpgsql as $$
declare
    v_setup numeric;
    v_item  varchar;
    v_n     numeric := 0;
begin
    if exists (select 1 from gen_param_setuphd_t where org_id = 1 and application_id = p_app and setup_name = p_name) then
        return;
    end if;
    select coalesce(max(setup_id), 0) + 1 into v_setup from gen_param_setuphd_t where org_id = 1 and application_id = p_app;
    insert into gen_param_setuphd_t (org_id, application_id, setup_id, setup_name, active) values (1, p_app, v_setup, p_name, 'Y');
    foreach v_item in array string_to_array(p_rows, '|') loop
        v_n := v_n + 1;
        insert into gen_param_setup_dtl_t (org_id, application_id, setup_id, code, abbreviation, description, active, display_order, default_tag)
        values (1, p_app, v_setup, v_n, split_part(v_item, '=', 1), split_part(v_item, '=', 2), p_active, v_n,
                case when p_default then case when v_n = 1 then 'Y' else 'N' end end);
    end loop;
end $$;
