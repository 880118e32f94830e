-- AM_AGENT_CHANNEL_MODEL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AMReport.aspx.cs, AgentAptLetter.aspx.cs, AgingReport.aspx.cs, CustomerMaster.aspx.cs and 21 more
-- Placed here from unqualified use in joins (table not certain): ACTIVE_COMMENT, AGENT_TYPE
create table am_agent_channel_model_t (
    org_id                          numeric,
    active                          varchar,
    active_comment                  varchar,
    agent_id                        varchar,
    agent_type                      varchar,
    appointment_letter_receivedate  varchar,
    appointment_letter_sent_date    varchar,
    channel_id                      numeric,
    contract_receive_date           timestamp(0),
    contract_sent_date              timestamp(0),
    delete_flag                     varchar,
    joining_date                    timestamp(0),
    model_id                        numeric,
    partner_id                      numeric,
    reinstate_by                    varchar,
    reinstate_date                  timestamp(0),
    reinstate_id                    numeric,
    termination_by                  varchar,
    termination_date                timestamp(0),
    termination_id                  numeric,
    created_by                      varchar,
    creation_date                   timestamp(0),
    last_updated_by                 varchar,
    last_update_date                timestamp(0)
);
