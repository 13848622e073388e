[Option]
ICBody = NY5P185B
Client = Quaneno
