-- ALL_TAB_COLUMNS: Oracle's dictionary view of table columns, over PostgreSQL's information_schema
-- (NumberGenerationService reads COLUMN_ID, COLUMN_NAME by TABLE_NAME, NULLABLE and OWNER). Names come
-- back upper case as Oracle has them; every table of this schema reports the owner FENLEREX.
create view all_tab_columns as
select 'FENLEREX'::varchar                                 as owner,
       upper(c.table_name)::varchar                        as table_name,
       upper(c.column_name)::varchar                       as column_name,
       upper(c.data_type)::varchar                         as data_type,
       c.ordinal_position::numeric                         as column_id,
       case c.is_nullable when 'YES' then 'Y' else 'N' end::varchar as nullable,
       c.character_maximum_length::numeric                 as data_length
from information_schema.columns c
where c.table_schema = 'public';
