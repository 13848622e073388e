[Option]
ICBody = NY5P025B
Client = Quaneno
