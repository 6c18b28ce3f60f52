CREATE TABLE addition_order_occurrence (
    id serial PRIMARY KEY,
    agreement_id integer,
    occurrence_id integer,
    offered_article_id integer,
    order_id integer,
    owner text,
    quantity numeric,
    room_id integer,
    tender_id integer
);

CREATE TABLE agreement (
    agreement_id serial PRIMARY KEY,
    agreement_date timestamp,
    comment text,
    direct_purchase text,
    last_changed timestamp,
    last_changed_by text DEFAULT session_user,
    locked boolean DEFAULT false,
    name text,
    no text,
    sum_option numeric,
    sum_purchase numeric,
    supplier_id integer,
    tender_id integer,
    created timestamp DEFAULT now(),
    created_by text DEFAULT session_user
);

CREATE TABLE agreement_log (
    id serial PRIMARY KEY,
    action text,
    agreement_id integer,
    change_list integer,
    field text,
    new_value text,
    note text,
    old_value text,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

CREATE TABLE agreement_data (
    agreement_id integer,
    date_data timestamp,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    numeric_data numeric,
    tender_id integer,
    text_data text
);
CREATE INDEX ON agreement_data (flag_no, group_no, group_element_no, field_no);

CREATE TABLE agreement_file (
    fileid serial PRIMARY KEY,
    compressed_size integer,
    description text,
    document_name text,
    document_type text,
    revision integer,
    size integer,
    uploaded timestamp,
    uploaded_by text
);

CREATE TABLE agreement_file_map (
    agreement_id integer,
    fileid integer
);

CREATE TABLE agreement_occurrence (
    id serial PRIMARY KEY,
    agreement_id integer,
    occurrence_id integer,
    offered_article_id integer,
    owner text,
    quantity numeric,
    quantity_option numeric,
    room_id integer,
    tender_id integer
);

CREATE TABLE article (
    article_id serial PRIMARY KEY,
    article_func_no text,
    article_permission integer DEFAULT 1,
    bim_id text,
    bip boolean DEFAULT false,
    budget_group text,
    child_number integer,
    level_id integer,
    name text,
    nkkn_group text,
    no integer,
    ns3420_code text,
    ns3420_revision text,
    ns3420_runno text,
    ns3420_sub_text text,
    ns3420_text text,
    parent_id integer,
    price numeric,
    price_comment text,
    price_date timestamp,
    price_reference text,
    responsibility text,
    spesification_note text,
    tender_id integer,
    to_be_drawn boolean DEFAULT false,
    created timestamp DEFAULT now(),
    created_by text DEFAULT session_user
);

CREATE TABLE article_children (
    id serial PRIMARY KEY,
    article_func_no text,
    article_id integer,
    child_id integer,
    parent_id integer
);

CREATE TABLE article_data (
    article_id integer,
    date_data timestamp,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    inherited_from integer,
    logical_data boolean,
    numeric_data numeric,
    text_data text
);
CREATE INDEX ON article_data (flag_no, group_no, group_element_no, field_no);

CREATE TABLE article_existing_equipment (
    id serial PRIMARY KEY,
    article_code text,
    article_id integer,
    article_model text,
    article_name text,
    barcode text,
    comment text,
    created timestamp,
    created_by text DEFAULT session_user,
    current_building text,
    current_level_1 text,
    current_level_2 text,
    current_level_3 text,
    current_room text,
    different_spec text,
    different_spec_comment text,
    manufacture text,
    price numeric,
    project_id integer,
    purcase_date timestamp,
    quantity_id integer,
    registration_no text,
    room_id integer,
    status text,
    supplier text,
    transfer_cost numeric,
    upgrade_cost numeric,
    value numeric
);

CREATE TABLE article_existing_equipment_level (
    id serial PRIMARY KEY,
    name text,
    no integer,
    project_id integer
);

CREATE TABLE article_existing_equipment_status (
    id serial PRIMARY KEY,
    name text
);

CREATE TABLE article_field (
    calculate_field text,
    calculate_func oid,
    data_enum text,
    data_type integer,
    default_char text,
    default_logic text,
    default_num text,
    description text,
    disabled_by text[],
    field_label text,
    field_label_show text,
    field_no text,
    field_position integer,
    flag_no text,
    group_element_no text,
    group_no text,
    gui_char text,
    gui_logic text,
    gui_num text,
    guid text,
    height numeric,
    ifc_property_name text,
    ifc_propertyset_name text,
    is_gui boolean DEFAULT false,
    owner_alignment text,
    read_only boolean DEFAULT false,
    type text,
    width numeric
);
CREATE INDEX ON article_field (flag_no, group_no, group_element_no, field_no);

CREATE TABLE article_file (
    fileid serial PRIMARY KEY,
    compressed_size integer,
    description text,
    document_name text,
    document_type text,
    revision integer,
    size integer,
    uploaded timestamp,
    uploaded_by text
);

CREATE TABLE article_file_map (
    article_id integer,
    fileid integer
);

CREATE TABLE article_flag (
    flag_no text,
    flag_position integer,
    name text,
    placement text
);

CREATE TABLE article_func_structure (
    level_id serial PRIMARY KEY,
    name text,
    no text,
    parent integer,
    view_type text
);

CREATE TABLE article_func_structure_name (
    id serial PRIMARY KEY,
    level_id integer,
    name text,
    no integer
);

CREATE TABLE article_group (
    flag_no text,
    group_label text,
    group_no text,
    pos_column integer,
    pos_row integer
);

CREATE TABLE article_group_element (
    element_type text,
    flag_no text,
    group_element_label text,
    group_element_no text,
    group_element_position integer,
    group_no text,
    room_surface_treatment_type text
);

CREATE TABLE article_image (
    id serial PRIMARY KEY,
    article_id integer,
    image bytea,
    note text,
    position integer,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

CREATE TABLE article_individual (
    individual_id serial PRIMARY KEY,
    alt_id text,
    barcode text,
    no integer,
    note text,
    occurrence_id integer,
    owner text,
    serial_no text,
    tender_id integer
);

CREATE TABLE article_lifetime_cost (
    id serial PRIMARY KEY,
    offered_article_id integer,
    price numeric,
    type text,
    year integer
);

CREATE TABLE article_responsibility (
    id serial PRIMARY KEY,
    name text,
    responsibility text
);

CREATE TABLE article_room_owner (
    id serial PRIMARY KEY,
    name text,
    owner text
);

CREATE TABLE article_room_priority (
    id serial PRIMARY KEY,
    description text,
    priority text
);

CREATE TABLE article_room_quantity (
    quantity_id serial PRIMARY KEY,
    article_id integer,
    comment text,
    equipment_list_type_id integer,
    existing_quantity integer,
    moved_from_room integer,
    original_article_id integer,
    owner text,
    parent_occurrence_id integer,
    priority text,
    quantity integer,
    room_id integer,
    sub_article_parent_id integer
);

CREATE TABLE article_room_quantity_data (
    a text,
    article_id integer,
    date_data timestamp,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    numeric_data numeric,
    quantity_id integer,
    r text,
    room_id integer,
    text_data text
);
CREATE INDEX ON article_room_quantity_data (flag_no, group_no, group_element_no, field_no);

CREATE TABLE article_room_quantity_version (
    id serial PRIMARY KEY,
    article_id integer,
    comment text,
    equipment_list_type_id integer,
    existing_quantity numeric,
    owner text,
    priority text,
    quantity numeric,
    quantity_id integer,
    room_id integer,
    username text DEFAULT session_user,
    version_end timestamp,
    version_start timestamp
);

CREATE TABLE article_std_room_quantity (
    id serial PRIMARY KEY,
    article_id integer,
    comment text,
    equipment_list_type_id integer,
    owner text,
    priority text,
    quantity integer,
    quantity_id integer,
    room_id integer
);

CREATE TABLE article_std_room_quantity_version (
    id serial PRIMARY KEY,
    article_id integer,
    comment text,
    equipment_list_type_id integer,
    existing_quantity numeric,
    owner text,
    priority text,
    quantity numeric,
    quantity_id integer,
    room_id integer,
    username text DEFAULT session_user,
    version_end timestamp,
    version_start timestamp
);

CREATE TABLE article_sub_article (
    id serial PRIMARY KEY,
    article_permission integer,
    parent_id integer,
    quantity numeric,
    quantity_calculate boolean,
    sub_id integer
);

CREATE TABLE article_tender_structure (
    level_id serial PRIMARY KEY,
    depth integer,
    name text,
    no integer,
    parent integer,
    tender_demands text,
    type text
);

-- The article group elements a view type (article_view_type's name) shows (ArticleViewFilter, set on an article level).
CREATE TABLE article_view (
    id serial PRIMARY KEY,
    flag_no text,
    group_element_no text,
    group_no text,
    type text
);

CREATE TABLE article_view_type (
    id serial PRIMARY KEY,
    type text
);

CREATE TABLE budget_group (
    id serial PRIMARY KEY,
    name text,
    no integer
);

CREATE TABLE change_list (
    id serial PRIMARY KEY,
    created timestamp DEFAULT now(),
    created_by text DEFAULT session_user,
    description text,
    name text
);

CREATE TABLE consignation_equipment (
    id serial PRIMARY KEY,
    comment text,
    followup boolean,
    followup_by text,
    followup_deadline timestamp,
    individual_id integer,
    occurrence_id integer,
    quantity integer,
    received timestamp DEFAULT now(),
    received_by text DEFAULT session_user,
    status text
);

CREATE TABLE consignation_equipment_status_option (
    id serial PRIMARY KEY,
    position integer,
    status text
);

CREATE TABLE consignation_order_status_option (
    id serial PRIMARY KEY,
    position integer,
    status text,
    type text
);

CREATE TABLE consignation_order_status_type (
    id serial PRIMARY KEY,
    position integer,
    type text
);

CREATE TABLE consignation_order_status_value (
    id serial PRIMARY KEY,
    agreement_id integer,
    changed timestamp,
    changed_by text,
    option integer,
    order_id integer,
    status text,
    tender_id integer,
    type text
);

CREATE TABLE currency (
    id serial PRIMARY KEY,
    name text,
    note text,
    rate numeric
);

CREATE TABLE data_type (
    id serial PRIMARY KEY,
    derived_unit text,
    factor numeric,
    ifc_si_prefix text,
    ifc_si_unit_name text,
    ifc_unit_enum text,
    ifc_value_type text,
    symbol text,
    unit_name text,
    unit_prefix text,
    unit_type text
);

CREATE TABLE diagram (
    id serial PRIMARY KEY,
    data text,
    description text,
    image bytea,
    level_id integer,
    name text,
    project_id integer,
    scale integer
);

CREATE TABLE equipment_list_type (
    id serial PRIMARY KEY,
    name text,
    position integer,
    responsibility text
);

-- No id column: the code's "array(SELECT responsibility FROM equipment_list_type_responsibility_map
-- WHERE equipment_list_type_id=id)" means the list type's id.
CREATE TABLE equipment_list_type_responsibility_map (
    equipment_list_type_id integer,
    responsibility text
);

CREATE TABLE evaluation_matrix (
    id serial PRIMARY KEY,
    article_id integer,
    comment text,
    criteria text,
    offered_article integer,
    tender_id integer,
    value numeric
);

CREATE TABLE evaluation_matrix_criteria (
    id serial PRIMARY KEY,
    criteria text,
    weight numeric
);

CREATE TABLE excel_export_configuration (
    id serial PRIMARY KEY,
    columns text[],
    created_at timestamp,
    created_by text DEFAULT session_user,
    data_start_cell text,
    description text,
    filter text,
    name text,
    shared boolean DEFAULT false,
    sheet_no integer,
    skip_writing_column_headers boolean DEFAULT false,
    template_file bytea,
    template_file_name text,
    type text
);

CREATE TABLE existing_article_data (
    date_data timestamp,
    existing_article_id integer,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    lang_yes text,
    logical_data boolean,
    numeric_data numeric,
    text_data text
);
CREATE INDEX ON existing_article_data (flag_no, group_no, group_element_no, field_no);

CREATE TABLE existing_article_file (
    fileid serial PRIMARY KEY,
    compressed_size integer,
    description text,
    document_name text,
    document_type text,
    revision integer,
    size integer,
    uploaded timestamp,
    uploaded_by text
);

CREATE TABLE existing_article_file_map (
    equipment_id integer,
    fileid integer
);

CREATE TABLE existing_article_image (
    id serial PRIMARY KEY,
    existing_article_id integer,
    image bytea,
    note text,
    position integer,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

CREATE TABLE export (
    id serial PRIMARY KEY,
    description text,
    flag_no integer,
    module text,
    name text,
    type text,
    uri text
);

CREATE TABLE external_app_configuration (
    id serial PRIMARY KEY,
    available_to_users boolean DEFAULT false,
    config_type text,
    configtype text,
    is_default boolean DEFAULT false,
    name text
);

CREATE TABLE external_app_configuration_article_element (
    id serial PRIMARY KEY,
    configuration integer,
    direction integer,
    external_attribute_id text,
    external_attribute_label text,
    field_no text,
    flag_no text,
    galtenix_attribute_id text,
    galtenix_attribute_label text,
    group_element_no text,
    group_no text
);

CREATE TABLE external_app_configuration_element (
    id serial PRIMARY KEY,
    configuration integer,
    direction integer,
    external_attribute_id text,
    external_attribute_label text,
    galtenix_attribute_id text,
    galtenix_attribute_label text
);

CREATE TABLE external_app_configuration_rfp_element (
    id serial PRIMARY KEY,
    configuration integer,
    direction integer,
    external_attribute_id text,
    external_attribute_label text,
    field_no text,
    flag_no text,
    galtenix_attribute_id text,
    galtenix_attribute_label text,
    group_element_no text,
    group_no text
);

CREATE TABLE function_program_data_function_structure (
    date_data timestamp,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    level_id integer,
    logical_data boolean,
    numeric_data numeric,
    text_data text
);
CREATE INDEX ON function_program_data_function_structure (flag_no, group_no, group_element_no, field_no);

CREATE TABLE function_program_data_project (
    date_data timestamp,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    numeric_data numeric,
    project_no integer,
    text_data text
);
CREATE INDEX ON function_program_data_project (flag_no, group_no, group_element_no, field_no);

CREATE TABLE function_program_field (
    calculate_field text,
    calculate_func oid,
    data_enum text,
    data_type integer,
    default_char text,
    default_logic text,
    default_num text,
    description text,
    disabled_by text[],
    field_label text,
    field_label_show text,
    field_no text,
    field_position integer,
    flag_no text,
    group_element_no text,
    group_no text,
    gui_char text,
    gui_logic text,
    gui_num text,
    guid text,
    height numeric,
    ifc_property_name text,
    ifc_propertyset_name text,
    is_gui boolean DEFAULT false,
    owner_alignment text,
    read_only boolean DEFAULT false,
    type text,
    width numeric
);
CREATE INDEX ON function_program_field (flag_no, group_no, group_element_no, field_no);

CREATE TABLE function_program_flag (
    flag_no text,
    flag_position integer,
    name text,
    placement text
);

CREATE TABLE function_program_function_structure_element_note (
    id serial PRIMARY KEY,
    flag_no text,
    group_element_no text,
    group_no text,
    level_id integer,
    note text,
    position integer
);

CREATE TABLE function_program_function_structure_image (
    id serial PRIMARY KEY,
    flag_no text,
    group_element_no text,
    group_no text,
    image bytea,
    level_id integer,
    note text,
    position integer,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

CREATE TABLE function_program_group (
    flag_no text,
    group_label text,
    group_no text,
    pos_column integer,
    pos_row integer
);

CREATE TABLE function_program_group_element (
    element_type text,
    flag_no text,
    group_element_label text,
    group_element_no text,
    group_element_position integer,
    group_no text,
    room_surface_treatment_type text
);

CREATE TABLE function_program_project_element_note (
    id serial PRIMARY KEY,
    flag_no text,
    group_element_no text,
    group_no text,
    note text,
    project_no integer
);

CREATE TABLE function_program_project_image (
    id serial PRIMARY KEY,
    flag_no text,
    group_element_no text,
    group_no text,
    image bytea,
    note text,
    position integer,
    project_no integer,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

CREATE TABLE lifetimecost_category (
    id serial PRIMARY KEY,
    name text,
    no integer
);

CREATE TABLE log_article (
    id serial PRIMARY KEY,
    action text,
    article_id integer,
    change_list integer,
    field text,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    new_value text,
    note text,
    numeric_data numeric,
    old_value text,
    text_data text,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

CREATE TABLE log_article_room_quantity_actions (
    id serial PRIMARY KEY,
    action text,
    article_id integer,
    change_list integer,
    equipment_list_type_id integer,
    field text,
    new_value text,
    note text,
    old_value text,
    quantity_id integer,
    room_id integer,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);
-- The room equipment log as the equipment-in-room log manager reads it (its actions are read from the table).
CREATE VIEW log_article_room_quantity AS SELECT * FROM log_article_room_quantity_actions;

CREATE TABLE log_article_std_room_quantity (
    id serial PRIMARY KEY,
    action text,
    article_id integer,
    change_list integer,
    equipment_list_type_id integer,
    field text,
    new_value text,
    note text,
    old_value text,
    quantity_id integer,
    room_id integer,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

CREATE TABLE log_existing_article (
    id serial PRIMARY KEY,
    action text,
    change_list integer,
    existing_article text,
    field text,
    new_value text,
    note text,
    old_value text,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

CREATE TABLE log_function_program (
    id serial PRIMARY KEY,
    action text,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    level_id integer,
    logical_data boolean,
    new_value text,
    note text,
    numeric_data numeric,
    old_value text,
    project_id integer,
    text_data text,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

CREATE TABLE log_occurrence_data (
    id serial PRIMARY KEY,
    action text,
    change_list integer,
    field text,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    new_value text,
    note text,
    numeric_data numeric,
    occurrence_id integer,
    old_value text,
    text_data text,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user,
    version_end text
);

CREATE TABLE log_rfp_data_room (
    id serial PRIMARY KEY,
    action text,
    change_list integer,
    field text,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    new_value text,
    note text,
    numeric_data numeric,
    old_value text,
    room integer,
    text_data text,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

CREATE TABLE log_rfp_data_std_room (
    id serial PRIMARY KEY,
    action text,
    change_list integer,
    field text,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    new_value text,
    note text,
    numeric_data numeric,
    old_value text,
    room integer,
    text_data text,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

-- a zone's requirement values (rfp_data_zone), by zone type and zone name (ZoneLog)
CREATE TABLE log_rfp_data_zone (
    id serial PRIMARY KEY,
    action text,
    change_list integer,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    new_value text,
    note text,
    numeric_data numeric,
    old_value text,
    text_data text,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user,
    zone text,
    zone_type text
);

CREATE TABLE log_room (
    id serial PRIMARY KEY,
    action text,
    change_list integer,
    field text,
    new_value text,
    note text,
    old_value text,
    room integer,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

CREATE TABLE log_room_surface_treatment_data_room (
    id serial PRIMARY KEY,
    action text,
    change_list integer,
    field text,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    new_value text,
    note text,
    numeric_data numeric,
    old_value text,
    room integer,
    text_data text,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

CREATE TABLE log_room_surface_treatment_data_std_room (
    id serial PRIMARY KEY,
    action text,
    change_list integer,
    field text,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    new_value text,
    note text,
    numeric_data numeric,
    old_value text,
    room integer,
    text_data text,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

CREATE TABLE log_standard_room (
    id serial PRIMARY KEY,
    action text,
    change_list integer,
    field text,
    new_value text,
    note text,
    old_value text,
    room integer,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

CREATE TABLE nkkn_group (
    id serial PRIMARY KEY,
    code text,
    description text,
    name text,
    reference text
);

CREATE TABLE occurrence (
    occurrence_id serial PRIMARY KEY,
    article_id integer,
    comment text,
    existing_quantity numeric,
    owner text,
    priority text,
    quantity integer,
    quantity_id integer,
    room_id integer
);

CREATE TABLE occurrence_version (
    id serial PRIMARY KEY,
    occurrence_id integer,
    username text DEFAULT session_user,
    version_end timestamp,
    version_start timestamp
);

CREATE TABLE offer (
    offer_id serial PRIMARY KEY,
    evaluation text,
    last_changed timestamp,
    last_changed_by text DEFAULT session_user,
    no integer,
    offer_approved boolean DEFAULT false,
    offer_approved_comment text,
    opening_comment text,
    opening_sum numeric,
    recived timestamp,
    supplier_approved boolean DEFAULT false,
    supplier_approved_comment text,
    supplier_contact_id integer,
    supplier_id integer,
    tender_id integer,
    created timestamp DEFAULT now(),
    created_by text DEFAULT session_user
);

CREATE TABLE offer_log (
    id serial PRIMARY KEY,
    action text,
    change_list integer,
    field text,
    new_value text,
    note text,
    offer_id integer,
    old_value text,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

CREATE TABLE offer_data (
    date_data timestamp,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    numeric_data numeric,
    supplier_id integer,
    tender_id integer,
    text_data text
);
CREATE INDEX ON offer_data (flag_no, group_no, group_element_no, field_no);

CREATE TABLE offer_file (
    fileid serial PRIMARY KEY,
    compressed_size integer,
    description text,
    document_name text,
    document_type text,
    revision integer,
    size integer,
    uploaded timestamp,
    uploaded_by text
);

CREATE TABLE offer_file_map (
    fileid integer,
    supplier_id integer,
    tender_id integer
);

CREATE TABLE offered_article (
    offered_article_id serial PRIMARY KEY,
    alternative_no text,
    alternative_to integer,
    article_id integer,
    article_model text,
    article_name text,
    article_no text,
    comment text,
    currency text,
    evaluation text,
    fabricate text,
    oa_status text,
    owner text,
    part_of integer,
    price numeric,
    supplier_id integer,
    tender_id integer
);

CREATE TABLE offered_article_data (
    date_data timestamp,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    numeric_data numeric,
    offered_article_id integer,
    text_data text
);
CREATE INDEX ON offered_article_data (flag_no, group_no, group_element_no, field_no);

CREATE TABLE offered_article_file (
    fileid serial PRIMARY KEY,
    compressed_size integer,
    description text,
    document_name text,
    document_type text,
    revision integer,
    size integer,
    uploaded timestamp,
    uploaded_by text
);

CREATE TABLE offered_article_file_map (
    fileid integer,
    offered_article_id integer
);

CREATE TABLE offered_article_limited (
    id serial PRIMARY KEY,
    article_name text,
    article_no text,
    date_data timestamp,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    numeric_data numeric,
    offered_article_id integer,
    supplier_id integer,
    text_data text,
    alternative_no integer,
    article_id integer,
    oa_status text,
    part_of integer
);

CREATE TABLE offered_article_status (
    id serial PRIMARY KEY,
    number integer,
    status text
);

CREATE TABLE order_data (
    agreement_id integer,
    date_data timestamp,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    numeric_data numeric,
    order_id integer,
    tender_id integer,
    text_data text
);
CREATE INDEX ON order_data (flag_no, group_no, group_element_no, field_no);

CREATE TABLE order_file (
    fileid serial PRIMARY KEY,
    compressed_size integer,
    description text,
    document_name text,
    document_type text,
    revision integer,
    size integer,
    uploaded timestamp,
    uploaded_by text
);

CREATE TABLE order_file_map (
    fileid integer,
    order_id integer
);

CREATE TABLE order_occurrence (
    id serial PRIMARY KEY,
    agreement_id integer,
    occurrence_id integer,
    order_id integer,
    owner text,
    quantity numeric,
    room_id integer,
    tender_id integer
);

CREATE TABLE preferences (
    id serial PRIMARY KEY,
    data_type text,
    default_value text,
    help_text text,
    name text,
    value text,
    value_group text
);

CREATE TABLE price_correction (
    id serial PRIMARY KEY,
    comment text,
    currency text,
    offered_article_id integer,
    value numeric
);

CREATE TABLE project (
    id serial PRIMARY KEY,
    constructor text,
    image_large bytea,
    image_large_print bytea,
    image_small bytea,
    image_small2 bytea,
    name text
);

CREATE TABLE project_file (
    fileid serial PRIMARY KEY,
    compressed_size integer,
    description text,
    document_name text,
    document_type text,
    revision integer,
    size integer,
    uploaded timestamp,
    uploaded_by text
);

CREATE TABLE project_file_map (
    fileid integer,
    project_id integer
);

CREATE TABLE purchase_field (
    calculate_field text,
    calculate_func oid,
    data_enum text,
    data_type integer,
    default_char text,
    default_logic text,
    default_num text,
    description text,
    disabled_by text[],
    field_label text,
    field_label_show text,
    field_no text,
    field_position integer,
    flag_no text,
    group_element_no text,
    group_no text,
    gui_char text,
    gui_logic text,
    gui_num text,
    guid text,
    height numeric,
    ifc_property_name text,
    ifc_propertyset_name text,
    is_gui boolean DEFAULT false,
    owner_alignment text,
    read_only boolean DEFAULT false,
    type text,
    width numeric
);
CREATE INDEX ON purchase_field (flag_no, group_no, group_element_no, field_no);

CREATE TABLE purchase_flag (
    flag_no text,
    flag_position integer,
    name text,
    placement text
);

CREATE TABLE purchase_group (
    flag_no text,
    group_label text,
    group_no text,
    pos_column integer,
    pos_row integer
);

CREATE TABLE purchase_group_element (
    element_type text,
    flag_no text,
    group_element_label text,
    group_element_no text,
    group_element_position integer,
    group_no text,
    room_surface_treatment_type text
);

CREATE TABLE report (
    report_id serial PRIMARY KEY,
    built_in boolean DEFAULT false,
    created_at timestamp,
    created_by text DEFAULT session_user,
    "current_user" text,
    description text,
    design_template text,
    design_template_filename text,
    flag_no integer,
    module text,
    name text,
    parent integer,
    shared boolean DEFAULT false,
    static_choices text,
    xsl_path text,
    xsl_template text,
    xsl_template_filename text
);

CREATE TABLE report_field (
    calculate_field text,
    calculate_func oid,
    data_enum text,
    data_type integer,
    default_char text,
    default_logic text,
    default_num text,
    description text,
    disabled_by text[],
    field_label text,
    field_label_show text,
    field_no text,
    field_position integer,
    flag_no text,
    group_element_no text,
    group_no text,
    gui_char text,
    gui_logic text,
    gui_num text,
    guid text,
    height numeric,
    ifc_property_name text,
    ifc_propertyset_name text,
    is_gui boolean DEFAULT false,
    owner_alignment text,
    read_only boolean DEFAULT false,
    type text,
    width numeric
);
CREATE INDEX ON report_field (flag_no, group_no, group_element_no, field_no);

CREATE TABLE report_flag (
    flag_no text,
    flag_position integer,
    name text,
    placement text
);

CREATE TABLE report_group (
    flag_no text,
    group_label text,
    group_no text,
    pos_column integer,
    pos_row integer
);

CREATE TABLE report_group_element (
    element_type text,
    flag_no text,
    group_element_label text,
    group_element_no text,
    group_element_position integer,
    group_no text,
    room_surface_treatment_type text
);

CREATE TABLE report_level (
    level_id serial PRIMARY KEY,
    built_in boolean DEFAULT false,
    description text,
    name text,
    parent integer
);

CREATE TABLE report_saved (
    id serial PRIMARY KEY,
    "current_user" text,
    description text,
    from_part text,
    left_from_part text,
    name text,
    query text,
    query_text text,
    report_id integer,
    type text,
    username text DEFAULT session_user,
    where_part text
);

CREATE TABLE requirement_definition (
    id serial PRIMARY KEY,
    can_invert boolean DEFAULT false,
    inverse_stroke_color text,
    inverse_stroke_dash_style text,
    inverse_stroke_thickness numeric,
    name text,
    stroke_color text,
    stroke_dash_style text,
    stroke_thickness numeric,
    type text,
    user_defined boolean DEFAULT true,
    weight integer
);

CREATE TABLE requirement_relation (
    id serial PRIMARY KEY,
    definition_id integer,
    description text,
    from_level integer,
    from_room integer,
    inverse boolean DEFAULT false,
    to_level integer,
    to_room integer,
    unit text,
    value integer
);

CREATE TABLE rfp_article_constraint (
    id serial PRIMARY KEY,
    article_field_no text,
    article_flag_no text,
    article_group_element_no text,
    article_group_no text,
    count_down boolean DEFAULT false,
    operator text,
    rfp_field_no text,
    rfp_flag_no text,
    rfp_group_element_no text,
    rfp_group_no text,
    severity integer
);

CREATE TABLE rfp_data_room (
    date_data timestamp,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    numeric_data numeric,
    rfp_zone_view text,
    room integer,
    text_data text
);
CREATE INDEX ON rfp_data_room (flag_no, group_no, group_element_no, field_no);

CREATE TABLE rfp_data_std_room (
    date_data timestamp,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    numeric_data numeric,
    rfp_zone_view text,
    room integer,
    text_data text
);
CREATE INDEX ON rfp_data_std_room (flag_no, group_no, group_element_no, field_no);

CREATE TABLE rfp_data_zone (
    date_data timestamp,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    numeric_data numeric,
    text_data text,
    zone text,
    zone_type text
);
CREATE INDEX ON rfp_data_zone (flag_no, group_no, group_element_no, field_no);

CREATE TABLE rfp_field (
    calculate_field text,
    calculate_func oid,
    data_enum text,
    data_type integer,
    default_char text,
    default_logic text,
    default_num text,
    description text,
    disabled_by text[],
    field_label text,
    field_label_show text,
    field_no text,
    field_position integer,
    flag_no text,
    group_element_no text,
    group_no text,
    gui_char text,
    gui_logic text,
    gui_num text,
    guid text,
    height numeric,
    ifc_property_name text,
    ifc_propertyset_name text,
    is_gui boolean DEFAULT false,
    owner_alignment text,
    read_only boolean DEFAULT false,
    type text,
    width numeric
);
CREATE INDEX ON rfp_field (flag_no, group_no, group_element_no, field_no);

CREATE TABLE rfp_flag (
    flag_no text,
    flag_position integer,
    name text,
    placement text
);

CREATE TABLE rfp_group (
    flag_no text,
    group_label text,
    group_no text,
    pos_column integer,
    pos_row integer
);

CREATE TABLE rfp_group_element (
    element_type text,
    flag_no text,
    group_element_label text,
    group_element_no text,
    group_element_position integer,
    group_no text,
    room_surface_treatment_type text
);

-- The RFP group elements a view type (rfp_view_type's name) shows (RfpViewFilter, the RFP windows' view filter).
CREATE TABLE rfp_view (
    id serial PRIMARY KEY,
    flag_no text,
    group_element_no text,
    group_no text,
    type text
);

CREATE TABLE rfp_view_type (
    id serial PRIMARY KEY,
    default_type boolean DEFAULT false,
    type text,
    user_view boolean DEFAULT false
);

CREATE TABLE rfp_zone_view (
    id serial PRIMARY KEY,
    flag_no text,
    group_element_no text,
    group_no text,
    type text
);

CREATE TABLE room (
    id serial PRIMARY KEY,
    actual_sqm numeric,
    arcitect_no text,
    created timestamp DEFAULT now(),
    created_by text DEFAULT session_user,
    deleted boolean NOT NULL DEFAULT false,
    description text,
    drawing_name text,
    drawing_no text,
    equipment_created timestamp,
    equipment_created_by text,
    level integer,
    name text,
    no integer,
    programmed_sqm numeric,
    rfp_created timestamp,
    rfp_created_by text,
    rfp_standard_room integer,
    rfp_type integer NOT NULL DEFAULT 0,
    room_func_no text,
    room_note text,
    room_surface_treatment_created timestamp,
    room_surface_treatment_created_by text,
    room_surface_treatment_standard_room integer,
    room_surface_treatment_type integer NOT NULL DEFAULT 0,
    treatment_circumference numeric,
    treatment_height numeric,
    user_room_no text,
    wall_area_deduction numeric
);

CREATE TABLE room_description (
    name text,
    room integer,
    room_func_no text,
    value text
);

CREATE TABLE room_description_field (
    id serial PRIMARY KEY,
    name text,
    position integer,
    read_only boolean DEFAULT false
);

CREATE TABLE room_drawing_name (
    id serial PRIMARY KEY,
    description text,
    drawing_name text,
    name text
);

CREATE TABLE room_equipment_type (
    id serial PRIMARY KEY,
    created timestamp,
    created_by text DEFAULT session_user,
    equipment_list_type_id integer,
    room_id integer,
    standard_room_id integer,
    type integer
);

CREATE TABLE room_file (
    fileid serial PRIMARY KEY,
    compressed_size integer,
    description text,
    document_name text,
    document_type text,
    revision integer,
    size integer,
    uploaded timestamp,
    uploaded_by text
);

CREATE TABLE room_file_map (
    fileid integer,
    room_id integer
);

CREATE TABLE room_function_structure (
    id serial PRIMARY KEY,
    color text,
    "create" text,
    designed_gross_area numeric,
    gross_area numeric,
    gross_net_factor numeric,
    name text,
    net_area numeric,
    no integer,
    parent integer,
    project_id integer,
    temp text
);

CREATE TABLE room_function_structure_file (
    fileid serial PRIMARY KEY,
    compressed_size integer,
    description text,
    document_name text,
    document_type text,
    revision integer,
    size integer,
    uploaded timestamp,
    uploaded_by text
);

CREATE TABLE room_function_structure_file_map (
    fileid integer,
    level_id integer
);

CREATE TABLE room_function_structure_name (
    id serial PRIMARY KEY,
    name text,
    no integer,
    project_id integer
);

CREATE TABLE room_image (
    id serial PRIMARY KEY,
    image bytea,
    note text,
    position integer,
    room_id integer,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

CREATE TABLE room_measurement (
    room_id integer,
    type integer,
    value numeric
);

CREATE TABLE room_measurement_type (
    id serial PRIMARY KEY,
    name text,
    position integer,
    read_only boolean DEFAULT false
);

CREATE TABLE room_name (
    name text PRIMARY KEY
);

CREATE TABLE room_name_description (
    id serial PRIMARY KEY,
    description text,
    name text
);

CREATE TABLE room_sqm (
    id serial PRIMARY KEY,
    name text,
    room integer,
    sqm numeric
);

CREATE TABLE room_surface_treatment_data_room (
    date_data timestamp,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    numeric_data numeric,
    room integer,
    text_data text
);
CREATE INDEX ON room_surface_treatment_data_room (flag_no, group_no, group_element_no, field_no);

CREATE TABLE room_surface_treatment_data_std_room (
    date_data timestamp,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    numeric_data numeric,
    room integer,
    text_data text
);
CREATE INDEX ON room_surface_treatment_data_std_room (flag_no, group_no, group_element_no, field_no);

CREATE TABLE room_surface_treatment_field (
    calculate_field text,
    calculate_func oid,
    data_enum text,
    data_type integer,
    default_char text,
    default_logic text,
    default_num text,
    description text,
    disabled_by text[],
    field_label text,
    field_label_show text,
    field_no text,
    field_position integer,
    flag_no text,
    group_element_no text,
    group_no text,
    gui_char text,
    gui_logic text,
    gui_num text,
    guid text,
    height numeric,
    ifc_property_name text,
    ifc_propertyset_name text,
    is_gui boolean DEFAULT false,
    owner_alignment text,
    read_only boolean DEFAULT false,
    type text,
    width numeric
);
CREATE INDEX ON room_surface_treatment_field (flag_no, group_no, group_element_no, field_no);

CREATE TABLE room_surface_treatment_flag (
    flag_no text,
    flag_position integer,
    name text,
    placement text
);

CREATE TABLE room_surface_treatment_group (
    flag_no text,
    group_label text,
    group_no text,
    pos_column integer,
    pos_row integer
);

CREATE TABLE room_surface_treatment_group_element (
    element_type text,
    flag_no text,
    group_element_label text,
    group_element_no text,
    group_element_position integer,
    group_no text,
    room_surface_treatment_type text
);

CREATE TABLE schedule (
    id serial PRIMARY KEY
);

CREATE TABLE sqm_name (
    id serial PRIMARY KEY,
    name text
);

CREATE TABLE standard_room (
    id serial PRIMARY KEY,
    "create" text,
    description text,
    equipment_list_type_id integer,
    name text,
    programmed_sqm numeric,
    project_id integer,
    room_func_no text,
    room_note text,
    temp text,
    template_type text,
    created timestamp DEFAULT now(),
    created_by text DEFAULT session_user
);

CREATE TABLE standard_room_description (
    name text,
    room integer,
    value text
);

CREATE TABLE standard_room_description_field (
    id serial PRIMARY KEY,
    name text,
    position integer,
    read_only boolean DEFAULT false
);

CREATE TABLE standard_room_file (
    fileid serial PRIMARY KEY,
    compressed_size integer,
    description text,
    document_name text,
    document_type text,
    revision integer,
    size integer,
    uploaded timestamp,
    uploaded_by text
);

CREATE TABLE standard_room_file_map (
    fileid integer,
    room_id integer
);

CREATE TABLE standard_room_image (
    id serial PRIMARY KEY,
    image bytea,
    note text,
    position integer,
    room_id integer,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

CREATE TABLE supplier (
    supplier_id serial PRIMARY KEY,
    address text,
    address2 text,
    business_type text,
    country text,
    email text,
    fax_1 text,
    fax_2 text,
    homepage text,
    name text,
    note text,
    organization_no text,
    phone_1 text,
    phone_2 text
);

-- An agreement's offered articles (its supplier's offer in its tender) with the agreement's number and name and the
-- supplier's name, as ArticleManager.OpenArticleFromOccurrence and RoomEquipmentExcelExporter read them.
CREATE VIEW agreement_article AS
SELECT ag.agreement_id, oa.offered_article_id, oa.article_no, oa.article_name, oa.article_model, oa.fabricate,
       s.name AS supplier_name, oa.comment, ag.no AS agreement_no, ag.name AS agreement_name, oa.oa_status,
       oa.alternative_no, oa.part_of
FROM agreement ag
JOIN offered_article oa ON (oa.tender_id = ag.tender_id AND oa.supplier_id = ag.supplier_id)
LEFT JOIN supplier s ON (s.supplier_id = ag.supplier_id);

CREATE TABLE supplier_contact (
    id serial PRIMARY KEY,
    email text,
    fax text,
    first_name text,
    last_name text,
    note text,
    phone_cell text,
    phone_work text,
    position text,
    supplier_id integer
);

CREATE TABLE supplier_tendergroup_map (
    id serial PRIMARY KEY,
    supplier_contact integer,
    supplier_id integer,
    tender_group_id integer
);

CREATE TABLE tdb_component (
    id serial PRIMARY KEY,
    created timestamp DEFAULT now(),
    created_by text DEFAULT session_user,
    alternative_no text,
    classification text,
    component_number text,
    contract_no text,
    description text,
    is_unique boolean DEFAULT false,
    location_description text,
    manufacturer integer,
    name text,
    no integer,
    ns3420_code text,
    ns3420_revision text,
    ns3420_runno text,
    ns3420_sub_text text,
    ns3420_text text,
    product_name text,
    project_id integer,
    quantity integer,
    quantity_unit text,
    responsibility text,
    room_id integer,
    standard_component_id integer,
    status text,
    supplier integer,
    system integer
);

CREATE TABLE tdb_component_classification (
    id serial PRIMARY KEY,
    classification text,
    examples text,
    name text,
    synonyms text,
    view_type text
);

CREATE TABLE tdb_component_classification_view_type (
    id serial PRIMARY KEY,
    type integer
);

CREATE TABLE tdb_component_file_map (
    id serial PRIMARY KEY,
    component_id integer,
    fileid integer,
    folder_id integer
);

CREATE TABLE tdb_component_import_instances (
    id serial PRIMARY KEY,
    component integer,
    instance_guid text
);

CREATE TABLE tdb_component_log (
    id serial PRIMARY KEY,
    action text,
    change_list integer,
    component_id integer,
    field text,
    new_value text,
    note text,
    old_value text,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

CREATE TABLE tdb_component_relation (
    id serial PRIMARY KEY,
    related_component integer,
    relating_component integer
);

CREATE TABLE tdb_component_system_relation (
    id serial PRIMARY KEY,
    component integer,
    related_system integer,
    relating_component integer,
    system integer
);

CREATE TABLE tdb_contract (
    id serial PRIMARY KEY,
    name text,
    no text,
    project_id integer,
    responsible text
);

CREATE TABLE tdb_data_component (
    component_id integer,
    date_data timestamp,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    numeric_data numeric,
    text_data text
);
CREATE INDEX ON tdb_data_component (flag_no, group_no, group_element_no, field_no);

CREATE TABLE tdb_data_standard_component (
    date_data timestamp,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    numeric_data numeric,
    standard_component_id integer,
    text_data text
);
CREATE INDEX ON tdb_data_standard_component (flag_no, group_no, group_element_no, field_no);

CREATE TABLE tdb_data_system (
    date_data timestamp,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    numeric_data numeric,
    system_id integer,
    text_data text
);
CREATE INDEX ON tdb_data_system (flag_no, group_no, group_element_no, field_no);

CREATE TABLE tdb_element_status (
    id serial PRIMARY KEY,
    status text
);

CREATE TABLE tdb_field (
    calculate_field text,
    calculate_func oid,
    data_enum text,
    data_type integer,
    default_char text,
    default_logic text,
    default_num text,
    description text,
    disabled_by text[],
    field_label text,
    field_label_show text,
    field_no text,
    field_position integer,
    flag_no text,
    group_element_no text,
    group_no text,
    gui_char text,
    gui_logic text,
    gui_num text,
    guid text,
    height numeric,
    ifc_property_name text,
    ifc_propertyset_name text,
    is_gui boolean DEFAULT false,
    owner_alignment text,
    read_only boolean DEFAULT false,
    type text,
    width numeric
);
CREATE INDEX ON tdb_field (flag_no, group_no, group_element_no, field_no);

CREATE TABLE tdb_file (
    fileid serial PRIMARY KEY,
    compressed_size integer,
    description text,
    document_name text,
    document_type text,
    revision integer,
    size integer,
    uploaded timestamp,
    uploaded_by text
);

CREATE TABLE tdb_file_folder (
    folder_id serial PRIMARY KEY,
    component_folder boolean DEFAULT false,
    name text,
    parent_folder integer,
    position integer,
    project_id integer
);

CREATE TABLE tdb_flag (
    flag_no text,
    flag_position integer,
    name text,
    placement text
);

CREATE TABLE tdb_group (
    flag_no text,
    group_label text,
    group_no text,
    pos_column integer,
    pos_row integer
);

CREATE TABLE tdb_group_element (
    element_type text,
    flag_no text,
    group_element_label text,
    group_element_no text,
    group_element_position integer,
    group_no text,
    room_surface_treatment_type text
);

CREATE TABLE tdb_ifc_import_component_attribute_configuration (
    id serial PRIMARY KEY,
    comp_configuration integer,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    ifc_attribute text,
    tdb_attribute text,
    type text
);

CREATE TABLE tdb_ifc_import_component_configuration (
    id serial PRIMARY KEY,
    configuration integer,
    ifc_classes text
);

CREATE TABLE tdb_ifc_import_configuration (
    id serial PRIMARY KEY,
    domain text,
    name text
);

CREATE TABLE tdb_location (
    id serial PRIMARY KEY,
    description text,
    name text,
    no integer
);

CREATE TABLE tdb_maintenance (
    id serial PRIMARY KEY,
    cost numeric,
    duration text,
    internal_control_type text,
    interval_type text,
    maintenance_description text,
    maintenance_interval text,
    maintenance_interval_action text,
    maintenance_interval_hours text,
    maintenance_routine text,
    responsible_staff text
);

CREATE TABLE tdb_maintenance_component (
    id serial PRIMARY KEY,
    component_id integer,
    maintenance_id integer
);

CREATE TABLE tdb_maintenance_system (
    id serial PRIMARY KEY,
    maintenance_id integer,
    system_id integer
);

CREATE TABLE tdb_relation_role (
    id serial PRIMARY KEY,
    role text
);

CREATE TABLE tdb_standard_component (
    id serial PRIMARY KEY,
    created timestamp DEFAULT now(),
    created_by text DEFAULT session_user,
    alternative_no text,
    description text,
    manufacturer integer,
    name text,
    product_name text,
    supplier integer
);

CREATE TABLE tdb_standard_component_classification (
    id serial PRIMARY KEY,
    classification text,
    standard_component integer
);

CREATE TABLE tdb_standard_component_file_map (
    id serial PRIMARY KEY,
    component_id integer,
    fileid integer,
    name text,
    organization_no text,
    supplier_id integer
);

CREATE TABLE tdb_standard_component_log (
    id serial PRIMARY KEY,
    action text,
    change_list integer,
    field text,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    new_value text,
    note text,
    old_value text,
    standard_component_id integer,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

CREATE TABLE tdb_system (
    id serial PRIMARY KEY,
    created timestamp DEFAULT now(),
    created_by text DEFAULT session_user,
    classification_id integer,
    contract_no text,
    description text,
    guid text,
    location text,
    location_description text,
    manufacturer integer,
    name text,
    no integer,
    ns3420_code text,
    ns3420_revision text,
    ns3420_runno text,
    ns3420_sub_text text,
    ns3420_text text,
    parent integer,
    project_id integer,
    responsibility text,
    room_id integer,
    status text,
    supplier integer,
    system_number text
);

CREATE TABLE tdb_system_classification (
    id serial PRIMARY KEY,
    description text,
    guid text,
    name text,
    parent integer,
    system_number text,
    view_type text
);

CREATE TABLE tdb_system_component_classification_suggestion (
    id serial PRIMARY KEY,
    component_classification text,
    component_name text,
    system_classification integer
);

CREATE TABLE tdb_system_file_map (
    id serial PRIMARY KEY,
    fileid integer,
    folder_id integer,
    system_id integer
);

CREATE TABLE tdb_system_relation (
    id serial PRIMARY KEY,
    related_system integer,
    relating_system integer
);

CREATE TABLE tdb_user_view_type (
    id serial PRIMARY KEY,
    type integer
);

-- The specification elements a TIDA user view type shows (TdbUserViewCacheFilter, the view filter of the TIDA window).
CREATE TABLE tdb_user_view (
    id serial PRIMARY KEY,
    type text NOT NULL,
    flag_no text,
    group_no text,
    group_element_no text
);

CREATE TABLE tender (
    tender_id serial PRIMARY KEY,
    budget_price numeric,
    budget_price_option numeric,
    conclusion text,
    last_changed timestamp,
    last_changed_by text DEFAULT session_user,
    locked boolean DEFAULT false,
    name text,
    note text,
    parent integer,
    progress_comment text,
    project_id integer,
    tender_no text,
    tender_structure_id integer,
    created timestamp DEFAULT now(),
    created_by text DEFAULT session_user
);

CREATE TABLE tender_addition_order (
    id serial PRIMARY KEY,
    agreement_id integer,
    order_id integer,
    tender_id integer
);

CREATE TABLE tender_announcement (
    id serial PRIMARY KEY,
    announcement_date timestamp,
    announcement_id integer,
    announcer text,
    reference text,
    tender_id integer
);

CREATE TABLE tender_announcers (
    id serial PRIMARY KEY,
    name text
);

CREATE TABLE tender_article (
    id serial PRIMARY KEY,
    article_id integer,
    conclusion text,
    lifetime text,
    lifetime_comment text,
    name text,
    note text,
    price numeric,
    progress_comment text,
    tender_id integer
);

CREATE TABLE tender_article_evaluation_matrix_criteria (
    id serial PRIMARY KEY,
    article_id integer,
    criteria text,
    tender_id integer,
    weight numeric
);

CREATE TABLE tender_data (
    date_data timestamp,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    numeric_data numeric,
    tender_id integer,
    text_data text
);
CREATE INDEX ON tender_data (flag_no, group_no, group_element_no, field_no);

CREATE TABLE tender_file (
    fileid serial PRIMARY KEY,
    compressed_size integer,
    description text,
    document_name text,
    document_type text,
    revision integer,
    size integer,
    uploaded timestamp,
    uploaded_by text
);

CREATE TABLE tender_file_map (
    fileid integer,
    tender_id integer
);

CREATE TABLE tender_group_data (
    date_data timestamp,
    field_no text,
    flag_no text,
    group_element_no text,
    group_no text,
    html_data text,
    logical_data boolean,
    numeric_data numeric,
    tender_group_id integer,
    text_data text
);
CREATE INDEX ON tender_group_data (flag_no, group_no, group_element_no, field_no);

CREATE TABLE tender_group_log (
    id serial PRIMARY KEY,
    action text,
    change_list integer,
    field text,
    level_id integer,
    new_value text,
    note text,
    old_value text,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

CREATE TABLE tender_log (
    id serial PRIMARY KEY,
    action text,
    change_list integer,
    field text,
    new_value text,
    note text,
    old_value text,
    tender_id integer,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

CREATE TABLE tender_occurrence (
    id serial PRIMARY KEY,
    occurrence_id integer,
    owner text,
    quantity numeric,
    quantity_option numeric,
    room_id integer,
    tender_id integer
);

CREATE TABLE tender_order (
    order_id serial PRIMARY KEY,
    agreement_id integer,
    confirmed_delivery_date timestamp,
    consignation_comment text,
    delivery_date timestamp,
    last_changed timestamp,
    last_changed_by text DEFAULT session_user,
    locked boolean DEFAULT false,
    name text,
    no text,
    received_date timestamp,
    supplier_comment text,
    tender_id integer,
    created timestamp DEFAULT now(),
    created_by text DEFAULT session_user
);

CREATE TABLE tender_order_log (
    id serial PRIMARY KEY,
    action text,
    agreement_id integer,
    change_list integer,
    field text,
    new_value text,
    note text,
    old_value text,
    order_id integer,
    tender_id integer,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

CREATE TABLE tender_priority (
    id serial PRIMARY KEY,
    priority text,
    tender_id integer,
    type integer
);

CREATE TABLE tender_sendt_to (
    id serial PRIMARY KEY,
    sendt text,
    supplier_id integer,
    tender_id integer
);

CREATE TABLE tendergroup_file (
    fileid serial PRIMARY KEY,
    compressed_size integer,
    description text,
    document_name text,
    document_type text,
    revision integer,
    size integer,
    uploaded timestamp,
    uploaded_by text
);

CREATE TABLE tendergroup_file_map (
    fileid integer,
    tendergroup_id integer
);

CREATE TABLE tendergroup_user_map (
    id serial PRIMARY KEY,
    level_id integer,
    username text DEFAULT session_user
);

CREATE TABLE user_article_flag_map (
    id serial PRIMARY KEY,
    flag_no text,
    username text DEFAULT session_user
);

CREATE TABLE user_article_responsibility_map (
    id serial PRIMARY KEY,
    permission integer,
    responsibility text,
    username text DEFAULT session_user
);

CREATE TABLE user_log (
    id serial PRIMARY KEY,
    client text,
    project_id integer,
    time timestamp DEFAULT now(),
    username text DEFAULT session_user
);

CREATE TABLE user_preference (
    id serial PRIMARY KEY,
    "current_user" text,
    key text,
    project_id integer,
    username text DEFAULT session_user,
    value text
);

CREATE TABLE user_project_map (
    id serial PRIMARY KEY,
    project_id integer,
    username text DEFAULT session_user
);

CREATE TABLE users (
    username text PRIMARY KEY,
    administrator_rights integer,
    condition_rights integer,
    consignation_rights integer,
    email text,
    equipment_rights integer,
    first_name text,
    its_rights integer,
    last_name text,
    modelstore_rights integer,
    password_changed timestamp,
    room_rights integer,
    room_surface_treatment_rights integer,
    tdb_rights integer,
    tender_rights integer,
    UNIQUE (username)
);

CREATE TABLE zone (
    id serial PRIMARY KEY,
    classification_reference text,
    color text,
    description text,
    name text,
    zone_type text,
    created timestamp DEFAULT now(),
    created_by text DEFAULT session_user,
    UNIQUE (zone_type, name)
);

CREATE TABLE zone_room_map (
    id serial PRIMARY KEY,
    room integer,
    zone text,
    zone_type text,
    FOREIGN KEY (zone_type, zone) REFERENCES zone (zone_type, name) ON UPDATE CASCADE ON DELETE CASCADE
);

CREATE TABLE zone_std_room_map (
    id serial PRIMARY KEY,
    room integer,
    zone text,
    zone_type text,
    FOREIGN KEY (zone_type, zone) REFERENCES zone (zone_type, name) ON UPDATE CASCADE ON DELETE CASCADE
);

CREATE TABLE zone_type (
    id serial PRIMARY KEY,
    classification_type text,
    classification_url text,
    description text,
    name text UNIQUE,
    created timestamp DEFAULT now(),
    created_by text DEFAULT session_user
);
-- a zone, the room and standard room zone maps, a zone's requirements (rfp_data_zone) and a zone type's RFP
-- elements (rfp_zone_view, type = zone type name) name their zone type and zone; a rename (ZoneType.Save,
-- Zone.Save: by the old name) carries over to them, and a zone type's zones and a zone's rows go with it
ALTER TABLE zone ADD FOREIGN KEY (zone_type) REFERENCES zone_type (name) ON UPDATE CASCADE ON DELETE CASCADE;
ALTER TABLE rfp_data_zone ADD FOREIGN KEY (zone_type, zone) REFERENCES zone (zone_type, name) ON UPDATE CASCADE ON DELETE CASCADE;
ALTER TABLE rfp_zone_view ADD FOREIGN KEY (type) REFERENCES zone_type (name) ON UPDATE CASCADE ON DELETE CASCADE;
-- an order's occurrences, and an addition order's link and occurrences, go with it (Order.Save, its tree's delete 1140,
-- deletes only the tender_order row; its occurrences would still count as ordered in its agreement)
ALTER TABLE order_occurrence ADD FOREIGN KEY (order_id) REFERENCES tender_order ON DELETE CASCADE;
ALTER TABLE addition_order_occurrence ADD FOREIGN KEY (order_id) REFERENCES tender_order ON DELETE CASCADE;
ALTER TABLE tender_addition_order ADD FOREIGN KEY (order_id) REFERENCES tender_order ON DELETE CASCADE;
-- an agreement's occurrences go with it (Agreement.Save, its tree's delete 1140, deletes only the agreement row; its
-- occurrences would still count as agreed, and a new agreement on the offer would find none to add)
ALTER TABLE agreement_occurrence ADD FOREIGN KEY (agreement_id) REFERENCES agreement ON DELETE CASCADE;

-- sequences under the names the client takes ids from (nextval('<name>'))
ALTER SEQUENCE article_tender_structure_level_id_seq RENAME TO article_tender_structure_id_seq;
ALTER SEQUENCE article_func_structure_level_id_seq RENAME TO article_func_structure_id_seq;
ALTER SEQUENCE article_room_quantity_quantity_id_seq RENAME TO article_room_quantity_seq;
-- the id of an occurrence made in an agreement or an addition order (AgreementOccurrence.Save, AdditionOrderOccurrence.Save);
-- the room occurrences take theirs from it too, so that purchase_occurrence's occurrence_id names one occurrence
CREATE SEQUENCE purchase_occurrence_occurrence_id_seq;
ALTER TABLE article_room_quantity ALTER quantity_id SET DEFAULT nextval('purchase_occurrence_occurrence_id_seq');

-- ---------------------------------------------------------------------------------------------
-- ifccfg: named IFC configurations (002 IfcConfiguration; 003 IfcConfigurationManager and EDM
-- connection managers, 014 IFC writers/reader). One row per configuration, its attributes (an
-- element type's Galtenix attribute and the EDMI select path that reads it) in the second table.
CREATE TABLE ifc_configuration (
    name text PRIMARY KEY,
    is_default boolean NOT NULL DEFAULT false
);

CREATE TABLE ifc_configuration_attribute (
    configuration text NOT NULL REFERENCES ifc_configuration (name) ON UPDATE CASCADE ON DELETE CASCADE,
    ifc_object_name text NOT NULL,
    attribute_name text NOT NULL,
    attribute_type text,
    select_statement text,
    can_update_database boolean NOT NULL DEFAULT false,
    data_type text,
    PRIMARY KEY (configuration, ifc_object_name, attribute_name)
);
