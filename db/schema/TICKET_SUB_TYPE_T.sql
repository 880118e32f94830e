-- TICKET_SUB_TYPE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildDeptISM.cs, DBServiceChildTicketResponsibleDepartment.cs, DBServiceChildTicketType.cs, CustomerApiService.GeneralTakaful.cs and 4 more
create table ticket_sub_type_t (
    org_id              numeric,
    attachment_link     varchar,
    dept_id             numeric,
    ism_code            varchar,
    operation_mode      varchar,
    responsible_dept    varchar,
    responsible_person  varchar,
    ticket_sub_title    varchar,
    ticket_sub_type_id  varchar,
    ticket_type_id      varchar,
    turn_around_time    numeric,
    created_by          varchar,
    creation_date       timestamp(0),
    last_updated_by     varchar,
    last_update_date    timestamp(0)
);
