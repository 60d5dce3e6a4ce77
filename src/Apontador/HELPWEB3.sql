create table tbusuarios (tbusuarios_cpf varchar(14), tbusuarios_trabalhando int);
