-- SP_PF_VALUESET_VALUE_T_CRUD: insert and update the values of a value set (PF_VALUESET_VALUES_T).
-- Caller PFValueSetValueService.Save, arguments in its order:
--   p_value_id, p_value_desc, p_value_score, p_valueset_id, p_active, p_create_user,
--   p_create_date, p_modified_user, p_modified_date, p_crud ('insert' | 'update'), prc.
-- insert: a new row with VALUE_ID = max + 1 over the table (the caller sends 0);
-- update: VALUE_DESC, VALUE_SCORE, VALUESET_ID and ACTIVE of that VALUE_ID;
-- the user and date go to CREATE_USER / CREATE_DATE (insert) and MODIFIED_USER / MODIFIED_DATE
-- (update) where the table has those columns.
-- The caller reads its lists with its own SELECTs; 'select' here lists one set's values by id.
create or replace procedure public.sp_pf_valueset_value_t_crud(
    p_value_id      numeric,
    p_value_desc    varchar,
    p_value_score   numeric,
    p_valueset_id   numeric,
    p_active        varchar,
    p_create_user   varchar,
    p_create_date   timestamp,
    p_modified_user varchar,
    p_modified_date timestamp,
    p_crud          varchar,
    inout prc       refcursor)
language plpgsql
set search_path = public, pg_catalog
as $$
declare
    v_id numeric;
begin
    case lower(p_crud)
    when 'insert' then
        select coalesce(max(nullif(value_id::text, '')::numeric), 0) + 1 into v_id from pf_valueset_values_t;
        insert into pf_valueset_values_t (value_id, value_desc, value_score, valueset_id, active)
        values (v_id, p_value_desc, p_value_score, p_valueset_id, p_active);
        if zz_has_column('pf_valueset_values_t', 'create_user') then
            update pf_valueset_values_t set create_user = p_create_user where value_id::text = v_id::text;
        end if;
        if zz_has_column('pf_valueset_values_t', 'create_date') then
            update pf_valueset_values_t set create_date = coalesce(p_create_date, localtimestamp(0)) where value_id::text = v_id::text;
        end if;
    when 'update' then
        update pf_valueset_values_t
           set value_desc = p_value_desc, value_score = p_value_score, valueset_id = p_valueset_id, active = p_active
         where value_id::text = p_value_id::text;
        if zz_has_column('pf_valueset_values_t', 'modified_user') then
            update pf_valueset_values_t set modified_user = p_modified_user where value_id::text = p_value_id::text;
        end if;
        if zz_has_column('pf_valueset_values_t', 'modified_date') then
            update pf_valueset_values_t set modified_date = coalesce(p_modified_date, localtimestamp(0)) where value_id::text = p_value_id::text;
        end if;
    when 'select', 'select_active' then
        open prc for select * from pf_valueset_values_t
                     where valueset_id::text = p_valueset_id::text and (lower(p_crud) = 'select' or active = 'Y')
                     order by nullif(value_id::text, '')::numeric;
    else
        raise exception 'SP_PF_VALUESET_VALUE_T_CRUD: unknown operation %', p_crud;
    end case;
end
$$;
