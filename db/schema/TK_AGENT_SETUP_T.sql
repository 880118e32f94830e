-- TK_AGENT_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.PendingMemberReport.cs, ZealUploadUtilityService.AgenciesAndRequirements.cs
create table tk_agent_setup_t (
    org_id       numeric,
    agency_code  numeric,
    agent_code   varchar,
    agent_desc   varchar,
    commission_rate  varchar,
    commission_flat  varchar,
    active       varchar,
    direct_agent  varchar,
    broker       varchar,
    gender       varchar,
    phone_no     varchar,
    address      varchar,
    reference_no  varchar,
    remarks      varchar,
    created_by   varchar,
    creation_date  timestamp(0)
);
